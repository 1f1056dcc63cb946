// Stand-in for the Android host: the parts of MvvmCross's core that only the Android app uses (MvvmCross is not served): views,
// value converters and combiners (AXML bindings name them; this host has no binding engine), binding contexts,
// the property-changed listener and the plugin classes (only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}

namespace MvvmCross.Base
{
    public interface IMvxTextSerializer
    {
        T DeserializeObject<T>(string inputText);
    }
}

namespace MvvmCross.ViewModels
{
    public interface IMvxNavigationSerializer
    {
        Base.IMvxTextSerializer Serializer { get; }
    }

    /// <summary>Runs the handler of a property when the source raises PropertyChanged for it.</summary>
    public class MvxPropertyChangedListener : IDisposable
    {
        private readonly INotifyPropertyChanged _source;
        private readonly Dictionary<string, List<Action>> _handlers = new();

        public MvxPropertyChangedListener(INotifyPropertyChanged source)
        {
            _source = source;
            _source.PropertyChanged += OnPropertyChanged;
        }

        public MvxPropertyChangedListener Listen<TProperty>(Expression<Func<TProperty>> property, Action handler)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            var name = ((MemberExpression)body).Member.Name;
            if (!_handlers.TryGetValue(name, out var handlers))
            {
                _handlers[name] = handlers = new List<Action>();
            }

            handlers.Add(handler);
            return this;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handlers = string.IsNullOrEmpty(e.PropertyName)
                ? _handlers.Values.SelectMany(h => h)
                : _handlers.GetValueOrDefault(e.PropertyName) ?? Enumerable.Empty<Action>();
            foreach (var handler in handlers.ToList())
            {
                handler();
            }
        }

        public void Dispose() => _source.PropertyChanged -= OnPropertyChanged;
    }
}

namespace MvvmCross.Converters
{
    public abstract class MvxValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom> : MvxValueConverter
    {
        public sealed override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert((TFrom)value, targetType, parameter, culture);

        protected abstract object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace MvvmCross.Binding.Combiners
{
    /// <summary>Combines two numbers (or nulls) by their kinds.</summary>
    public abstract class MvxNumericOnlyValueCombiner
    {
        /// <summary>
        /// Only the per-kind methods are declared in this stub. Nothing in it picks one of them
        /// from the kinds of two inputs, as MvvmCross does when a binding combines values.
        /// </summary>
        protected abstract bool CombineDoubleAndDouble(double input1, double input2, out object value);
        protected abstract bool CombineDoubleAndLong(double input1, long input2, out object value);
        protected abstract bool CombineDoubleAndDecimal(double input1, decimal input2, out object value);
        protected abstract bool CombineDoubleAndNull(double input1, out object value);
        protected abstract bool CombineLongAndDouble(long input1, double input2, out object value);
        protected abstract bool CombineLongAndLong(long input1, long input2, out object value);
        protected abstract bool CombineLongAndDecimal(long input1, decimal input2, out object value);
        protected abstract bool CombineLongAndNull(long input1, out object value);
        protected abstract bool CombineDecimalAndDouble(decimal input1, double input2, out object value);
        protected abstract bool CombineDecimalAndLong(decimal input1, long input2, out object value);
        protected abstract bool CombineDecimalAndDecimal(decimal input1, decimal input2, out object value);
        protected abstract bool CombineDecimalAndNull(decimal input1, out object value);
        protected abstract bool CombineNullAndDouble(double input2, out object value);
        protected abstract bool CombineNullAndLong(long input2, out object value);
        protected abstract bool CombineNullAndDecimal(decimal input2, out object value);
        protected abstract bool CombineTwoNulls(out object value);
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Holds the data context (this host has no binding engine, so there are no bindings to clear).</summary>
    public class MvxTaskBasedBindingContext : IMvxBindingContext, IDisposable
    {
        public object DataContext { get; set; }

        public void ClearAllBindings()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxBindingExtensions
    {
    }
}

namespace MvvmCross.IoC
{
    public class MvxPropertyInjector
    {
    }
}

namespace MvvmCross.Navigation.EventArguments
{
    public class NavigateEventArgs : EventArgs
    {
    }
}

namespace MvvmCross.Presenters.Hints
{
    public abstract class MvxPresentationHint
    {
    }
}

namespace MvvmCross.Plugin.Json
{
    public class Plugin
    {
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public class Plugin
    {
    }
}

namespace MvvmCross.Plugin.Visibility
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed
    }
}

namespace MvvmCross.Plugin.Visibility.Platforms.Android
{
    public class Plugin
    {
    }
}
