/*
 * Implements the public builder. Each Add method wraps its input in a cell object and draws it at
 * once onto the last page in _pages, and cells call AddNewPage when that page runs out of room.
 * Every page, including the first one created in the constructor, gets the same caption and date
 * header plus a numbered footer. Nothing is buffered, so content order on the pages follows call
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFDocument : IPDFDocument
{
	private readonly PdfFixedDocument _document;
	private readonly List<PDFContainerPage> _pages;
	/// <summary>
	/// Cells always draw on the last page; earlier pages are never written to again.
	/// </summary>
	internal PDFContainerPage CurrentPage => _pages.Last();

	private string _headerCaption { get; set; }
	private string _headerDate { get; set; }

    internal PDFDocument(string headerCaption, string headerDate)
	{
		_headerCaption = headerCaption;
		_headerDate = headerDate;

		_document = new PdfFixedDocument();
		_pages = new List<PDFContainerPage>()
		{
			_document.Pages.AddWithHeaderAndFooter(_headerCaption, _headerDate)
		};
	}

	internal void AddNewPage()
	{
		_pages.Add(_document.Pages.AddWithHeaderAndFooter(_headerCaption, _headerDate));
	}

	public void AddHeader(string title)
	{
		PDFHeaderCell cell = new PDFHeaderCell(title, this);
		cell.Draw();
	}

	public void AddSubHeader(string title)
	{
		PDFSubHeaderCell cell = new PDFSubHeaderCell(title, this);
		cell.Draw();
	}

	public void AddText(string text)
	{
		PDFTextCell cell = new PDFTextCell(text, this);
		cell.Draw();
	}

	public void AddGrid(List<PDFGridCellModel> elements)
	{
		PDFGridSection grid = new PDFGridSection(elements, this);
		grid.Draw();
	}

	/// <summary>
	/// A row carrying documents is drawn alone and is followed at once by its comments and images.
	/// Runs of plain rows are batched into one section. For rows [A, B with docs, C], A is drawn,
	/// then B and its collection, then C.
	/// </summary>
	public void AddTable(List<PDFTableCellModel> elements)
	{
		var list = new List<PDFTableCellModel>();

		for (int i = 0; i < elements.Count; i++)
		{
			var item = elements[i];
			if (HasDocuments(item))
			{
				PDFTableSection section = new PDFTableSection(new List<PDFTableCellModel>() { item }, this);
				section.Draw();
				AddCollection(item.Documents);
			}
			else
			{
				list.Add(item);

				// The batch is flushed when this is the last row or the next row carries
				// documents, so attachments appear right after their own row.
				if (elements.Count == i + 1 || HasDocuments(elements[i + 1]))
				{
					PDFTableSection section = new PDFTableSection(list, this);
					section.Draw();
					list.Clear();
				}
			}
		}

		PDFTableSection section2 = new PDFTableSection(list, this);
		section2.Draw();
	}

	/// <summary>
	/// For each document, its comment is drawn as a text block and then its images. An entry with
	/// neither a comment nor images draws nothing.
	/// </summary>
	public void AddCollection(List<PDFImageCollectionCellModel> elements)
	{
		foreach (var element in elements)
		{
			if (!string.IsNullOrEmpty(element.Comment))
			{
				var cell = new PDFTextCell(element.Comment, this);
				cell.Draw();
			}

            if (element.Images?.Any() ?? false)
            {
				var imagesSection = new PDFImageCollectionCell(element.Images, this);
				imagesSection.Draw();
			}
		}
	}

	public void Save(System.IO.Stream writeStream)
	{
		_document.Save(writeStream);
	}

	/// <summary>
	/// Returns true when at least one document has a non-empty image list or a non-empty comment.
	/// Null Documents counts as none.
	/// </summary>
	private bool HasDocuments(PDFTableCellModel tableModel)
	{
		if (tableModel.Documents != null)
		{
			return tableModel.Documents.Any(x => x.Images != null && x.Images.Any())
				|| tableModel.Documents.Any(x => !string.IsNullOrEmpty(x.Comment));
		}

		return false;
	}
}
