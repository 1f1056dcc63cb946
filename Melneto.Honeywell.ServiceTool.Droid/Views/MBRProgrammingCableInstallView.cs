/*
 * Shows the MBR cable-connection screen. The activity fills a diagram image, a title and a
 * two-paragraph description from entries that its view model reads from the localized database.
 * OnCreate only sets up the up button. All content is filled in the OnLocalize override, which
 * awaits the image bytes before it sets the texts. Every lookup passes the control object type and
 * OperationContext2's boiler type id, so the diagram and the wording follow that boiler type.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using System.Timers;

namespace Droid.Views
{
    [Activity]
    public class MBRProgrammingCableInstallView : BaseActivityView<MBRProgrammingCableInstallViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_programming_cable_connect_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (SupportActionBar != null)
            {
                // Up navigation uses a clear icon instead of the default arrow, but only when the
                // theme provides a support action bar.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_clear);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        protected async override void OnLocalize()
        {
            var cableConnectionDiagramImageBytes = await ViewModel.GetDatabaseLocalizedResourceData(
                "LK2_COMBINED_CABLE_CONNECTION", DependentObjectTypes.Control, ViewModel.OperationContext2.BoilerTypeId);
            // A null array and a zero-length array are both treated as no diagram, so the bitmap
            // decoder is never given empty input.
            if (cableConnectionDiagramImageBytes is not null && cableConnectionDiagramImageBytes.Length > 0)
            {
                var cableConnectionDiagramImageView = FindViewById<ImageView>(Resource.Id.cableConnectionDiagramImageView);
                cableConnectionDiagramImageView.Visibility = Android.Views.ViewStates.Visible;
                // The whole array, from offset 0 to Length, is decoded into one bitmap for the
                // view.
                cableConnectionDiagramImageView.SetImageBitmap(BitmapFactory.DecodeByteArray(cableConnectionDiagramImageBytes, 0, cableConnectionDiagramImageBytes.Length));
            }
            else
            {
                FindViewById<ImageView>(Resource.Id.cableConnectionDiagramImageView).Visibility = Android.Views.ViewStates.Gone;
            }

            var mainTitle = ViewModel.GetDatabaseLocalizedText("LK2_FW_REFLASH_SCREEN_TITLE", DependentObjectTypes.Control, ViewModel.OperationContext2.BoilerTypeId);
            FindViewById<TextView>(Resource.Id.programming_cable_connect_main_text).Text = mainTitle;

            var paragraphText1 = ViewModel.GetDatabaseLocalizedText("LK2_FW_REFLASH_SCREEN_PARAGRAPH_1", DependentObjectTypes.Control, ViewModel.OperationContext2.BoilerTypeId);
            var paragraphText2 = ViewModel.GetDatabaseLocalizedText("LK2_FW_REFLASH_SCREEN_PARAGRAPH_2", DependentObjectTypes.Control, ViewModel.OperationContext2.BoilerTypeId);
            // Both paragraphs share one text view, joined by a single newline; a null paragraph
            // concatenates as empty text and leaves the newline behind.
            FindViewById<TextView>(Resource.Id.programming_cable_connect_description).Text = paragraphText1 + "\n" + paragraphText2;
        }
    }
}
