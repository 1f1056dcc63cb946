/*
 * Root for cell models: an MvvmCross view model holding a settable title, with empty OnPause and
 * OnResume hooks that subclasses may override.
 */
using MvvmCross.ViewModels;
using PropertyChanged;
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class BaseCellModel : MvxViewModel
    {
        public String Title { get; set; }

        public BaseCellModel(String title)
        {
            Title = title;
        }

        public virtual void OnPause()
        {

        }

        public virtual void OnResume()
        {
            
        }
    }
}
