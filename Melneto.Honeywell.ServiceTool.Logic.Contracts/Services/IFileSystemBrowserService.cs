/*
 * Extends the folder navigator with asynchronous listing of folders and files at the current
 * folder, plus a settable suffix list and per-file modified time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IFileSystemBrowserService : IFileBrowserNavigator
    {
        IList<string> FileSuffixesToSearch { get; set; }

        Task<IList<string>> SearchForFoldersOnCurrentPath();

        Task<IList<string>> SearchForFilesOnCurrentPath();

        DateTime GetFileModifiedTimeUtc(string filename);
    }
}
