/*
 * Shows the instructions for connecting to the boiler, for the boiler type of the current
 * operation. The lookups use the same keys as MBRConnectInfoView but fill this activity's own
 * layout. OnLocalize loads the picture bytes and the texts from the view model, each found by key
 * plus the boiler type id from OperationContext2. It then writes them into the picture, title and
 * text views.
 */
using Droid.Views.Base;
using Android.App;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.Commands;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using MvvmCross.Converters;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Droid.Controls.RecyclerViewItemDecoration;

namespace Droid.Views
{
    [Activity]
    public class MBRConnectToBoilerInfoView : RecyclerBaseActivity<MBRConnectToBoilerInfoViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_connect_to_boiler_info;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The close indicator and the home button are set only when the activity has an action
            // bar.
            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_close_white_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        protected override async void OnLocalize()
        {
            // The image is awaited before the texts are read, so the text views are filled only
            // once it has loaded.
            var data = await ViewModel.GetDatabaseLocalizedResourceData("LK2_COMMUNICATION_CABLE_CONNECTION", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            // Null or empty data hides the picture with Gone so no blank space remains; other data
            // is decoded into a bitmap.
            if (data != null && data.Length > 0)
            {
                var img = FindViewById<ImageView>(Resource.Id.picture);
                img.Visibility = ViewStates.Visible;
                img.SetImageBitmap(BitmapFactory.DecodeByteArray(data, 0, data.Length));
            }
            else
            {
                FindViewById<ImageView>(Resource.Id.picture).Visibility = ViewStates.Gone;
            }

            var title = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_TITLE", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            FindViewById<TextView>(Resource.Id.title).Text = title;

            var paragraph1 = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_1", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            var paragraph2 = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_2", DependentObjectTypes.BoilerType, ViewModel.OperationContext2.BoilerTypeId);
            // The paragraphs are separated by one line break; a null paragraph adds nothing, so
            // "A" and null give "A\n".
            FindViewById<TextView>(Resource.Id.text).Text = paragraph1 + "\n" + paragraph2;
        }
    }
}
