/*
 * Browses folders under the public data folder by keeping a stack of visited paths whose top is
 * the current folder. Moving into a subfolder pushes its combined path, and moving back pops it.
 * Folder and file searches run on the thread pool, list entries of the current folder as bare
 * names, and can filter files by extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logger;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public class FileSystemBrowserService : IFileSystemBrowserService, IFileBrowserNavigator
    {
        private readonly IFileSystemService _fileSystemService;
        private readonly Stack<string> _browserHistory;
        private readonly string _rootFolder;

        public string CurrentFolder => _browserHistory.Peek();
        public bool CurrentFolderIsRoot => CurrentFolder.Equals(_rootFolder);

        public IList<string> FileSuffixesToSearch { get; set; }

        public FileSystemBrowserService(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;

            _rootFolder = _fileSystemService.GetSystemFolderPath(SystemFolderType.PublicData);
            // The stack starts with the root, so CurrentFolder is valid right after construction.
            _browserHistory = new Stack<string>(new[] { _rootFolder });
        }

        public Task<IList<string>> SearchForFoldersOnCurrentPath()
        {
            return Task.Run(() => _fileSystemService.GetDirectories(CurrentFolder).Select(TrimPathFromFileName).ToList() as IList<string>);
        }

        public Task<IList<string>> SearchForFilesOnCurrentPath()
        {
            return Task.Run<IList<string>>(() =>
            {
                var files = _fileSystemService.GetFiles(CurrentFolder).Select(TrimPathFromFileName).ToList();

                if (FileSuffixesToSearch != null && FileSuffixesToSearch.Any())
                {
                    // The part after the last dot is compared in lower case, so the list must hold
                    // lower-case suffixes without dots. With "pdf" in the list, "Report.PDF"
                    // passes and "README" is dropped because it has no dot.
                    files = files.Where(file =>
                    {
                        var splittedFilename = file.Split('.');
                        return splittedFilename != null && splittedFilename.Length > 1 && FileSuffixesToSearch.Contains(splittedFilename.Last().ToLower());
                    }).ToList();
                }

                return files;
            });
        }

        public void MoveToFolder(string folderName)
        {
            if (folderName == null)
            {
                throw new ArgumentNullException(nameof(folderName));
            }

            try
            {
                // An exception from Path.Combine is logged and swallowed, which leaves the current
                // folder unchanged.
                _browserHistory.Push(Path.Combine(CurrentFolder, folderName));
            }
            catch (Exception ex)
            {
                Logger.Logger.Log_Exception(ex);
            }
        }

        public void MoveBack()
        {
            // With only the root on the stack, this pops it, and later CurrentFolder reads throw
            // from Stack.Peek.
            _browserHistory.Pop();
        }

        public DateTime GetFileModifiedTimeUtc(string filename)
        {
            return _fileSystemService.GetFileModifiedTimeUtc(Path.Combine(CurrentFolder, filename));
        }

        private string TrimPathFromFileName(string path)
        {
            // Keeps the text after the last forward slash: "/data/logs/a.txt" gives "a.txt".
            return path.Split('/').Last();
        }
    }
}
