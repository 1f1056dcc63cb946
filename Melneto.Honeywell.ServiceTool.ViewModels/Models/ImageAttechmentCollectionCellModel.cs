/*
 * Immutable holder for an image name, with no base class and no change notifications.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ImageAttechmentCollectionCellModel
    {
        public string ImageName { get; }

        public ImageAttechmentCollectionCellModel(string imageName)
        {
            ImageName = imageName;
        }
    }
}
