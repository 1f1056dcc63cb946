/*
 * Yields consecutive slices of a list, each at most nSize long. The last slice holds the
 * remainder, and an empty list yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

static class PDFHelpers
{
    internal static IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 30)
    {
        for (int i = 0; i < locations.Count; i += nSize)
        {
            yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
        }
    }
}
