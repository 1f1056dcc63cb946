// Stand-in for the Android host: Calligraphy (custom fonts for Android views): no fonts are drawn on this host, so it does nothing.
using Android.Content;

namespace Calligraphy
{
    public class CalligraphyConfig
    {
        private CalligraphyConfig()
        {
        }

        public static void InitDefault(CalligraphyConfig calligraphyConfig)
        {
        }

        public class Builder
        {
            public Builder SetDefaultFontPath(string defaultFontAssetPath) => this;

            public Builder SetFontAttrId(int fontAssetAttrId) => this;

            public CalligraphyConfig Build() => new();
        }
    }

    public class CalligraphyContextWrapper : ContextWrapper
    {
        public CalligraphyContextWrapper(Context baseContext, int attributeId) : base(baseContext)
        {
        }
    }
}
