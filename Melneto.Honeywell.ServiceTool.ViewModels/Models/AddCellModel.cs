/*
 * Cell model adding a subtitle and an image name, both fixed at construction, to the title kept by
 * BaseCellModel.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class AddCellModel : BaseCellModel
    {
        public String Subtitle { get; }
        public String ImageName { get; }

        public AddCellModel(String title, String subtitle, String imageName) : base(title) { 
            Subtitle = subtitle;
            ImageName = imageName;
        }
    }
}
