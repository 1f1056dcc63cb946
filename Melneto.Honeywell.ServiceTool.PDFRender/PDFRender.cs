/*
 * Entry point that creates a document with a header caption and date, and either passes it to a
 * callback or returns it.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

public static class PDFRender
{
    public static void Create(Action<IPDFDocument> onCreate, string headerCaption, string headerDate)
    {
        onCreate(new PDFDocument(headerCaption, headerDate));
    }

    public static IPDFDocument Create(string headerCaption, string headerDate)
    {
        return new PDFDocument(headerCaption, headerDate);
    }
}
