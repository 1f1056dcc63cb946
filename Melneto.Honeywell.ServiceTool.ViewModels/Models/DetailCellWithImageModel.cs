/*
 * Immutable cell model holding a title, several subtitle lines, an image name and an error flag
 * that defaults to false.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class DetailCellWithImageModel : BaseCellModel
    {
        public bool IsError { get; }

        public string[] Subtitles { get; }

        public string ImageName { get; }

        public DetailCellWithImageModel(string title, string[] subtitles, string imageName, bool isError = false) : base(title)
        {
            Subtitles = subtitles;
            IsError = isError;
            ImageName = imageName;
        }
    }
}
