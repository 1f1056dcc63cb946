/*
 * Builds a cell for a manual file by looking up its path, title and subtitle through
 * localized-string database services resolved from the IoC container.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ManualCellModel : SubtitleModel
    {
        private string _path;
        public string Path
        {
            get { return _path; }
            private set
            {
                if (string.Equals(_path, value, StringComparison.Ordinal))
                    return;

                _path = value;
                RaisePropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// The base constructor first receives the raw localization keys; Title and Subtitle are
        /// then replaced with the looked-up text.
        /// </summary>
        public ManualCellModel(ManualFile manual) : base(manual.NameLocalizedKey, manual.DescriptionLocalizedKey)
        {
            var databaseLocalizedString2DService = Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>();
            // The path goes through a separate service that also takes a dependent object type and
            // a number; here the enum's default and 0 are passed.
            Path = databaseLocalizedString2DService.GetLocalizedString(manual.PathLocalizedKey, default(DependentObjectTypes), 0);

            var databaseLocalizedStringService = Mvx.IoCProvider.Resolve<IDatabaseLocalizedStringService>();
            Title = databaseLocalizedStringService.GetLocalizedString(manual.NameLocalizedKey);
            Subtitle = databaseLocalizedStringService.GetLocalizedString(manual.DescriptionLocalizedKey);
        }
    }
}
