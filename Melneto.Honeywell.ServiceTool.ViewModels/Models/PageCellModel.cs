/*
 * Read-only cell data holding a title, a current page number, a page count and an image name, all
 * fixed when the cell is constructed.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class PageCellModel : BaseCellModel
    {
        public PageCellModel(string title, int currentPage, int pageNumbers, string imageName)
            : base(title)
        {
            CurrentPage = currentPage;
            PageNumbers = pageNumbers;
            ImageName = imageName;
        }

        public int CurrentPage { get; private set; }

        public int PageNumbers { get; private set; }

        public string ImageName { get; private set; }
    }
}
