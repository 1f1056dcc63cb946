/*
 * Fragment that hosts an HTML graph in a WebView and drives it with JavaScript from the view
 * model. The view model supplies the page HTML. Once the page has loaded, StartJavaScript is
 * called, and every script string the view model raises through NewJavaScriptCommand is evaluated
 * in the page. An options menu toggles the legend, opens editing, and pauses or resumes reading;
 * it is rebuilt after each toggle so titles match state. Reading runs only while the fragment is
 * resumed, and the screen is kept on during that time.
 */
using System;
using System.Text;
using Android.App;
using Android.OS;
using Android.Runtime;

using Android.Views;
using Android.Webkit;
using Droid.Controls;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Droid.Views
{
    public class GraphView : BaseFragment<GraphViewModel>
    {
        private WebView webView;

        /// <summary>
        /// Ids for the menu items added in OnCreateOptionsMenu, matched again in
        /// OnOptionsItemSelected.
        /// </summary>
        private const int LegendItemId = 9991;
        private const int EditItemId = 9992;
        private const int PauseItemId = 9993;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // This view is inflated with binding and returned; the view from the base call is not
            // used.
            var view = this.BindingInflate(Resource.Layout.graph_view, null);
            HasOptionsMenu = true;
            webView = view.FindViewById<WebView>(Resource.Id.web_view);
            // Needed so EvaluateJavascript calls can run in the page.
            webView.Settings.JavaScriptEnabled = true;
            MyWebViewClient webClient = new MyWebViewClient();
            // The PageLoaded event starts the view model's scripts only after the HTML is ready.
            webClient.PageLoaded += Client_PageLoaded;
            webView.SetWebChromeClient(webClient);
            WebView.SetWebContentsDebuggingEnabled(true);
            // The hosting activity's layout must contain nestedScrollView, or this line throws.
            Activity.FindViewById<StoppableNestedScrollView>(Resource.Id.nestedScrollView).StopVerticalScroll = true;

            if (ViewModel != null)
            {
                // Base64 lets the HTML go in as UTF-8 bytes without percent-escaping characters
                // such as '#' or '%'. Without a view model, nothing is loaded and no scripts are
                // received.
                webView.LoadData(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(ViewModel.HtmlData)), "text/html", "base64");
                ViewModel.NewJavaScriptCommand += ViewModel_NewJavaScriptCommand;
            }

            return view;
        }

        [Obsolete]
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // Titles and icons follow the current view model state, which is why the menu is
            // invalidated after each toggle.
            if (ViewModel.LegendVisible)
            {
                menu.Add(0, LegendItemId, 0, LocalizedStrings.GetString("Hide"));
                menu.GetItem(0).SetIcon(Resource.Drawable.ic_join_inner_white_24dp);
            }
            else
            {
                menu.Add(0, LegendItemId, 0, LocalizedStrings.GetString("Show"));
                menu.GetItem(0).SetIcon(Resource.Drawable.ic_insert_chart_outlined_white_24dp);
            }

            menu.Add(0, EditItemId, 0, LocalizedStrings.GetString("Edit"));

            if (ViewModel.IsPaused)
                menu.Add(0, PauseItemId, 0, LocalizedStrings.GetString("Start"));
            else
                menu.Add(0, PauseItemId, 0, LocalizedStrings.GetString("Pause"));

            // The indexes assume the menu holds only the three items added above, in the order
            // legend, edit, pause.
            menu.GetItem(0).SetShowAsAction(ShowAsAction.IfRoom);
            menu.GetItem(1).SetShowAsAction(ShowAsAction.IfRoom);
            menu.GetItem(2).SetShowAsAction(ShowAsAction.IfRoom);
        }

        [Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == LegendItemId)
            {
                ViewModel.ToggleLegend();

                // Forces OnCreateOptionsMenu to run again, so the legend item shows its new title
                // and icon.
                Activity.InvalidateOptionsMenu();
            }
            else if (item.ItemId == EditItemId)
            {
                ViewModel.EditClicked();
            }
            else if (item.ItemId == PauseItemId)
            {
                if (ViewModel.IsPaused)
                {
                    ViewModel.ResumeReading();
                }
                else
                {
                    ViewModel.PauseReading();
                }

                // Rebuilding the menu swaps the item's title between Start and Pause.
                Activity.InvalidateOptionsMenu();
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ViewModel_NewJavaScriptCommand(object sender, string e)
        {
            // The null callback discards the script's return value.
            webView.EvaluateJavascript(e, null);
        }

        private void Client_PageLoaded(object sender, EventArgs e)
        {
            ViewModel.StartJavaScript(true);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Paired with StopReading in OnPause, so readings stop while the fragment is not in
            // front.
            ViewModel.StartReading();
            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.StopReading();
            Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
