// Stand-in for MvvmCross's messenger plugin (MvvmCross is not served): delivers a published message to the
// subscribers of its type. A weak subscription lives as long as its token is referenced.
namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;

        internal MvxSubscriptionToken(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak,
            string tag = null) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message, bool asynchronously) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Type MessageType;
            public Action<object> Deliver;
            public WeakReference<MvxSubscriptionToken> WeakToken;
        }

        private readonly List<Subscription> _subscriptions = new();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak,
            string tag = null) where TMessage : MvxMessage
        {
            var subscription = new Subscription { MessageType = typeof(TMessage), Deliver = m => deliveryAction((TMessage)m) };
            var token = new MvxSubscriptionToken(() =>
            {
                lock (_subscriptions)
                {
                    _subscriptions.Remove(subscription);
                }
            });

            if (reference == MvxReference.Weak)
            {
                subscription.WeakToken = new WeakReference<MvxSubscriptionToken>(token);
            }

            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return token;
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> receivers;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.WeakToken != null && !s.WeakToken.TryGetTarget(out _));
                // IsInstanceOfType also delivers a message to subscribers of its base types,
                // unlike MvvmCross, whose hub delivers only to subscribers of the exact type the
                // message is published as.
                receivers = _subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToList();
            }

            foreach (var subscription in receivers)
            {
                subscription.Deliver(message);
            }
        }

        public void Publish<TMessage>(TMessage message, bool asynchronously) where TMessage : MvxMessage
        {
            if (asynchronously)
            {
                Task.Run(() => Publish(message));
            }
            else
            {
                Publish(message);
            }
        }
    }
}
