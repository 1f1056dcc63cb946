/*
 * Tracks a current folder that callers step into by name or back out of.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IFileBrowserNavigator
    {
        string CurrentFolder { get; }

        bool CurrentFolderIsRoot { get; }

        void MoveToFolder(string folderName);

        void MoveBack();
    }
}
