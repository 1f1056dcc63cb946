using System;
using Android.Webkit;

namespace Droid.Controls
{
    /// <summary>
    /// Tells when the web view's page has loaded
    /// </summary>
    public class MyWebViewClient : WebChromeClient
    {
        public event EventHandler PageLoaded;

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            base.OnProgressChanged(view, newProgress);

            // Fires every time the reported progress is exactly 100.
            if (newProgress == 100)
            {
                PageLoaded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
