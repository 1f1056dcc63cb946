/*
 * Hosts the combox connection layout as a LinearLayout with its own MvvmCross binding context.
 * Each constructor calls Init, which creates the context from the hosting Context and
 * binding-inflates the layout as children of this view. Setting DataContext then feeds the view
 * model to every binding in that layout. On a managed dispose all bindings are cleared first.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Droid.Controls
{
    public class ComboxConnectionView : LinearLayout, IMvxBindingContextOwner
    {
        public ComboxConnectionView(Context context) : base(context)
        {
            Init();
        }

        public ComboxConnectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ComboxConnectionView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init();
        }

        public ComboxConnectionView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>
        /// Reads and writes go straight to BindingContext, which Init sets in every constructor.
        /// </summary>
        public virtual object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing here releases the bindings' hold on the view model before the base
                // dispose runs.
                BindingContext.ClearAllBindings();
            }

            base.Dispose(disposing);
        }

        private void Init()
        {
            // The Context has to be an IMvxLayoutInflaterHolder; any other Context makes this cast
            // fail.
            BindingContext = new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(Context,
                (IMvxLayoutInflaterHolder)Context);
            // Done after the binding context is created, so the layout's bind attributes attach to
            // it.
            this.BindingInflate(Resource.Layout.combox_connection_view, this);
        }
    }
}
