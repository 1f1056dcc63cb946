/*
 * Activity that shows instructions for connecting the communication cable to the boiler. The
 * image, title and two paragraphs are read from the database through the view model, keyed by the
 * current boiler type id. All of them are filled in OnLocalize rather than OnCreate.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logger;

namespace Droid.Views
{
    [Activity]
    public class ConnectToBoilerInfoView : RecyclerBaseActivity<ConnectToBoilerInfoViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.connectToBoilerInfoLayout;
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (SupportActionBar != null)
            {
                // Shows a cross instead of the default arrow in the up position.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.cross_white);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its errors, and the texts
        /// below are set only after the image lookup finishes.
        /// </summary>
        protected override async void OnLocalize()
        {
            // Get image from DataBase.

            var imagebytes = await this.ViewModel.GetDatabaseLocalizedResourceData("LK2_COMMUNICATION_CABLE_CONNECTION", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            // The image is shown only when at least one byte comes back; null or empty data hides
            // it with Gone, so it takes no layout space.
            if (imagebytes != null && imagebytes.Length > 0)
            {
                ImageView BoilerCommunicationTypeExplanationImage = FindViewById<ImageView>(Resource.Id.boilerCommunicationTypeExInage);
                BoilerCommunicationTypeExplanationImage.Visibility = ViewStates.Visible;
                // The whole byte array is decoded into a bitmap.
                BoilerCommunicationTypeExplanationImage.SetImageBitmap(BitmapFactory.DecodeByteArray(imagebytes, 0, imagebytes.Length));
            }
            else
            {
                FindViewById<ImageView>(Resource.Id.boilerCommunicationTypeExInage).Visibility = ViewStates.Gone;
            }

            // Localization.

            var title = this.ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_TITLE", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            // The texts use the same boiler type id as the image lookup.
            FindViewById<TextView>(Resource.Id.txtTitle).Text = title;
            var text1 = this.ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_1", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            var text2 = this.ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_2", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            // Both paragraphs go into one text view separated by a newline; for example "A" and
            // "B" become "A\nB".
            FindViewById<TextView>(Resource.Id.txtText1).Text = text1 + "\n" + text2;
        }
    }
}
