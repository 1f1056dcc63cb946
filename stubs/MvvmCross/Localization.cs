// Stand-in for MvvmCross's localization (MvvmCross is not served): a language binder that asks the registered text provider.
using System.Collections.Specialized;
using System.Reflection;

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public interface IMvxLocalizedTextSourceOwner
    {
        IMvxLanguageBinder LocalizedTextSource { get; }
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey) => Mvx.IoCProvider.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
    }
}

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        /// <summary>Subscribes without keeping the handler's target alive; disposing the result unsubscribes.</summary>
        public static IDisposable WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
            => new WeakCollectionChangedSubscription(source, eventHandler);

        private sealed class WeakCollectionChangedSubscription : IDisposable
        {
            /// <summary>
            /// This stub holds the source through a strong reference. MvvmCross's weak subscription
            /// also keeps its source only through a weak reference.
            /// </summary>
            private readonly INotifyCollectionChanged _source;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public WeakCollectionChangedSubscription(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
            {
                _source = source;
                _target = new WeakReference(eventHandler.Target);
                _method = eventHandler.Method;
                _source.CollectionChanged += OnCollectionChanged;
            }

            private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                var target = _target.Target;
                if (target == null)
                {
                    Dispose();
                    return;
                }

                _method.Invoke(target, new[] { sender, e });
            }

            public void Dispose() => _source.CollectionChanged -= OnCollectionChanged;
        }
    }
}
