/*
 * Immutable cell model for one image in a collection, with a selection flag and a corner radius;
 * its base title is always empty.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ImageCollectionCellModel : BaseCellModel
    {
        public float CornerRadius { get; }
        public bool Selected { get; }
        public string ImageName { get; }

        public ImageCollectionCellModel(string imageName, bool selected, float cornerRadius) : base("")
        {
            ImageName = imageName;
            Selected = selected;
            CornerRadius = cornerRadius;
        }
    }
}
