/*
 * A maintenance section that needs a connection but lets the user skip ahead. The parent's right
 * arrow is shown only while ConnectionStatusModel reports a connection. The skip button shows the
 * number of sections left, for example 3 when SectionsCount is 5 and CurrentSectionIndex is 2. The
 * skip command passes the parent's SectionsCount to ChangeSectionViewModel and hides the left
 * arrow. The connection handler is attached in OnResume and removed in OnPause, so it runs only
 * while the section is active and is never attached twice. PrepareData adds no cells.
 */
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class SkippableConnectionViewModel : SectionViewModel
    {
        private NavigationSectionViewModel parent;

        public IMvxAsyncCommand SkipCommand { get; }

        public string SkipCommandText { get; }

        public SkippableConnectionViewModel(NavigationSectionViewModel parent, Section section, SectionLog sectionLog, OperationContextRequestBy2 context)
            : base(section, sectionLog, context, true)
        {
            this.parent = parent;
            // The arrow state is set once at construction, so it is right before the first
            // connection change event arrives.
            this.parent.IsRightArrowVisible = ConnectionStatusModel.IsConnected;
            // The remaining count is computed once here; it does not update if the parent's index
            // changes later.
            SkipCommandText = string.Format(GetLocalizedString("SkipCommandTextFormat"), parent.SectionsCount - parent.CurrentSectionIndex);

            SkipCommand = new MvxAsyncCommand(async () =>
            {
                await parent.ChangeSectionViewModel(parent.SectionsCount);
                parent.IsLeftArrowVisible = false;
            });
            Title = LocalizedStrings.GetString("Maintenance");
        }

        protected override void OnResume()
        {
            base.OnResume();

            ConnectionStatusModel.PropertyChanged += ConnectionStatusModel_PropertyChanged;
        }

        private void ConnectionStatusModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsConnected changes move the arrow; other connection status properties are
            // ignored.
            if (e.PropertyName == nameof(ConnectionStatusModel.IsConnected))
            {
                parent.IsRightArrowVisible = ConnectionStatusModel.IsConnected;
            }
        }

        protected override void OnPause()
        {
            ConnectionStatusModel.PropertyChanged -= ConnectionStatusModel_PropertyChanged;

            base.OnPause();
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
        }
    }
}
