/*
 * Activity for the comment and attachment screen. The action bar holds an attach item and a done
 * item. The attach item opens a popup whose take picture, choose picture and choose video entries
 * each run a view-model command. The up button discards the screen, and the done item runs
 * DoneCommand. OnCreate sets up the attachment list and listens for deleted items so it can offer
 * an undo snackbar.
 */
using Android.App;
using AndroidX.AppCompat.Widget;
using Droid.Controls;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    [Activity]
    public class CommentAndPhotoView : Base.BaseActivityView<CommentAndPhotoViewModel>
    {
        /// <summary>
        /// Menu ids that OnOptionsItemSelected and Popup_MenuItemClick match against; the take,
        /// choose picture and choose video ids appear only in the popup.
        /// </summary>
        const int TakePictureMenuItemId = 6375;
        const int ChoosePictureMenuItemId = 1974;
        const int ChooseVideoMenuItemId = 4927;
        const int AttatchFileMenuItemId = 9634;
        const int DoneMenuItemId = 7714;

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Done and attach are handled first; any other id falls through to the Home check and
            // then to the base class.
            switch (item.ItemId)
            {
                case DoneMenuItemId:
                    ViewModel.DoneCommand.Execute();
                    return true;
                case AttatchFileMenuItemId:
                    ShowPhotoPopup();
                    return true;
            }

            // Home is the up button, which OnCreate shows as a cross, so it discards instead of
            // navigating back.
            if (item?.ItemId == Android.Resource.Id.Home)
            {
                ViewModel.DiscardCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnPrepareOptionsMenu(Android.Views.IMenu menu)
        {
            // GetItem(0) and GetItem(1) pick items by position, so they refer to the attach and
            // done items only while these are the first two items in the menu.
            menu.Add(0, AttatchFileMenuItemId, 0, ViewModel.GetLocalizedString("AttachFile"));
            menu.GetItem(0).SetShowAsAction(Android.Views.ShowAsAction.Always);
            menu.GetItem(0).SetIcon(Resource.Drawable.attach_file);

            menu.Add(0, DoneMenuItemId, 0, ViewModel.GetLocalizedString("Done"));
            menu.GetItem(1).SetShowAsAction(Android.Views.ShowAsAction.Always);

            return true;
        }

        void ShowPhotoPopup()
        {
            // The popup is anchored to the view found by the attach item's id.
            var view = FindViewById(AttatchFileMenuItemId);
            var popup = new PopupMenu(this, view);
            popup.Menu.Add(0, TakePictureMenuItemId, 0, ViewModel.GetLocalizedString("TakePicture"));
            popup.Menu.Add(0, ChoosePictureMenuItemId, 0, ViewModel.GetLocalizedString("ChoosePicture"));
            popup.Menu.Add(0, ChooseVideoMenuItemId, 0, ViewModel.GetLocalizedString("ChooseVideo"));

            popup.MenuItemClick += Popup_MenuItemClick;
            popup.Show();
        }

        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Each command is null-checked, and an id not listed here does nothing.
            switch(e.Item.ItemId)
            {
                case ChoosePictureMenuItemId:
                    ViewModel.ChoosePhotoCommand?.Execute();
                    break;
                case ChooseVideoMenuItemId:
                    ViewModel.ChooseVideoCommand?.Execute();
                    break;
                case TakePictureMenuItemId:
                    ViewModel.TakePhotoCommand?.Execute();
                    break;
            }
        }

        protected override int GetLayoutResource()
        {
            return Resource.Layout.commentAndPhotoLayout;
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.cross_white);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }

            var Recycler = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

            // Setup is skipped when the layout has no recycler view.
            if (Recycler != null)
            {
                Recycler.ItemTemplateId = Resource.Layout.gridItemWithHeight140;
                Recycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                // Nested scrolling is switched off, so the list does not run its own nested scroll
                // inside the surrounding layout.
                Recycler.NestedScrollingEnabled = false;
            }

            // Each deletion shows a snackbar with the image's name that stays until dismissed
            // (LengthIndefinite), and its action restores the image.
            ViewModel.AddedDeletedItem += (o, e) =>
            {
                // Delete undo logic.
                var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(FindViewById(Resource.Id.layout_attachment_container),
                    e.Image.Name,
                    Google.Android.Material.Snackbar.BaseTransientBottomBar.LengthIndefinite);

                snackbar.SetAction(ViewModel.UndoLocalizedString, v =>
                {
                    // The view model and the command are null-checked because the tap can come
                    // well after the deletion.
                    ViewModel?.UndoDeletedImage?.Execute();
                });
                snackbar.Show();
            };
        }
    }
}
