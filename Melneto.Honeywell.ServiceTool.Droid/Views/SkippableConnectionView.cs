/*
 * Shows the cable-connection instructions screen, filling in its image, title and instruction text
 * from localized data. The data is looked up for the login kit and the boiler type of the current
 * operation. The view is returned straight away and filled in later, when the image lookup
 * completes.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Common;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace Droid.Views
{
    public class SkippableConnectionView : BaseFragment<SkippableConnectionViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_skippable_connection, null);

            // Starts the fill but does not wait for it, so the returned view shows its default
            // content until the image lookup finishes.
            SetScreenImage(view);

            return view;
        }

        /// <summary>
        /// Uses async void, so any exception raised after the await is not returned to
        /// OnCreateView.
        /// </summary>
        private async void SetScreenImage(View view)
        {
            var screenImage = await ViewModel.GetDatabaseLocalizedResourceData("LK2_COMMUNICATION_CABLE_CONNECTION", DependentObjectTypes.LoginKit, ViewModel.OperationContext2.BoilerTypeId);
            // A null or empty byte array hides the image view with Gone, so it takes up no layout
            // space.
            if (screenImage != null && screenImage.Length > 0)
            {
                var graphicResourceImageView = view.FindViewById<ImageView>(Resource.Id.graphicResourceImageView);
                graphicResourceImageView.Visibility = ViewStates.Visible;

                graphicResourceImageView.SetImageBitmap(BitmapFactory.DecodeByteArray(screenImage, 0, screenImage.Length));
            }
            else
            {
                var graphicResourceImageView = view.FindViewById<ImageView>(Resource.Id.graphicResourceImageView);
                graphicResourceImageView.Visibility = ViewStates.Gone;
            }

            // The title and paragraphs are set only after the image lookup has finished, because
            // they come after the await.
            var screenTitle = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_TITLE", DependentObjectTypes.LoginKit, ViewModel.OperationContext2.BoilerTypeId);
            var txtScreenTitle = view.FindViewById<TextView>(Resource.Id.txtScreenTitle);
            txtScreenTitle.Text = screenTitle;

            var paragraph1 = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_1", DependentObjectTypes.LoginKit, ViewModel.OperationContext2.BoilerTypeId);
            var paragraph2 = ViewModel.GetDatabaseLocalizedText("LK2_COMMUNICATION_SCREEN_PARAGRAPH_2", DependentObjectTypes.LoginKit, ViewModel.OperationContext2.BoilerTypeId);
            var txtInstructions = view.FindViewById<TextView>(Resource.Id.txtInstructions);
            // The two paragraphs are joined with one line break. For example, "Connect cable" and
            // "Press next" become two lines.
            txtInstructions.Text = paragraph1 + "\n" + paragraph2;
        }
    }
}
