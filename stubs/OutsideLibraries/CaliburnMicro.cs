// Stand-in for Caliburn.Micro 3 (no registry serves it): the parts of its synchronous API that the
// program calls. Nothing in this file uses WPF, so view models built on it run under Mono.
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange(string propertyName)
        {
            // Raises the event at once on the calling thread, unlike Caliburn.Micro's
            // PropertyChangedBase, which sends it through Execute.OnUIThread and skips it while
            // IsNotifying is off.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            this.NotifyOfPropertyChange(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>Tells every binding to read all properties again.</summary>
        public void Refresh()
        {
            this.NotifyOfPropertyChange(string.Empty);
        }
    }

    public interface IActivate
    {
        bool IsActive { get; }

        void Activate();
    }

    public interface IDeactivate
    {
        void Deactivate(bool close);
    }

    public class Screen : PropertyChangedBase, IActivate, IDeactivate
    {
        private string displayName;
        private bool isActive;
        private bool isInitialized;

        public Screen()
        {
            this.displayName = this.GetType().FullName;
        }

        public event EventHandler Activated;

        /// <summary>Set by the window manager to close the window that shows this screen.</summary>
        internal Action<bool?> CloseView { get; set; }

        public string DisplayName
        {
            get { return this.displayName; }
            set
            {
                this.displayName = value;
                this.NotifyOfPropertyChange(nameof(this.DisplayName));
            }
        }

        public bool IsActive
        {
            get { return this.isActive; }
            private set
            {
                this.isActive = value;
                this.NotifyOfPropertyChange(nameof(this.IsActive));
            }
        }

        /// <summary>Initializes the screen on its first activation, then activates it.</summary>
        public void Activate()
        {
            if (this.IsActive)
            {
                return;
            }

            if (!this.isInitialized)
            {
                this.isInitialized = true;
                this.OnInitialize();
            }

            this.IsActive = true;
            this.OnActivate();
            // Raises Activated with EventArgs.Empty, unlike Caliburn.Micro, which passes
            // ActivationEventArgs telling whether this activation initialized the screen.
            this.Activated?.Invoke(this, EventArgs.Empty);
        }

        public void Deactivate(bool close)
        {
            if (!this.IsActive)
            {
                return;
            }

            this.IsActive = false;
            // Raises no AttemptingDeactivation or Deactivated event, unlike Caliburn.Micro's
            // Screen.
            this.OnDeactivate(close);
        }

        /// <summary>Deactivates the screen and closes its window with the given dialog result.</summary>
        public void TryClose(bool? dialogResult = null)
        {
            this.Deactivate(true);
            this.CloseView?.Invoke(dialogResult);
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }
    }

    public static class ScreenExtensions
    {
        /// <summary>Activates the child whenever the parent is activated.</summary>
        public static void ActivateWith(this IActivate child, Screen parent)
        {
            // Holds the child strongly for as long as the parent lives, unlike Caliburn.Micro,
            // which keeps a weak reference and unhooks the handler once the child is collected.
            parent.Activated += (sender, e) => child.Activate();
        }
    }

    public class Conductor<T> : Screen
        where T : class
    {
        public class Collection
        {
            /// <summary>Holds many items, one of them active.</summary>
            public class OneActive : Screen
            {
                private T activeItem;

                public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

                public T ActiveItem
                {
                    get { return this.activeItem; }
                    set
                    {
                        this.activeItem = value;
                        this.NotifyOfPropertyChange(nameof(this.ActiveItem));
                    }
                }

                /// <summary>
                /// Deactivates the active item, makes the given one (null allowed) active and
                /// activates it when the conductor is active.
                /// </summary>
                public void ActivateItem(T item)
                {
                    if (!ReferenceEquals(item, this.ActiveItem))
                    {
                        (this.ActiveItem as IDeactivate)?.Deactivate(false);
                        if (item != null && !this.Items.Contains(item))
                        {
                            this.Items.Add(item);
                        }

                        this.ActiveItem = item;
                    }

                    if (this.IsActive)
                    {
                        (item as IActivate)?.Activate();
                    }
                }

                protected override void OnActivate()
                {
                    (this.ActiveItem as IActivate)?.Activate();
                }

                protected override void OnDeactivate(bool close)
                {
                    (this.ActiveItem as IDeactivate)?.Deactivate(close);
                }
            }
        }
    }

    public static class IoC
    {
        public static Func<Type, string, object> GetInstance = (service, key) =>
            throw new InvalidOperationException("IoC is not initialized.");

        public static T Get<T>(string key = null)
        {
            return (T)GetInstance(typeof(T), key);
        }
    }

    public static class Execute
    {
        private static Action<Action> marshaller = action => action();

        /// <summary>The start points this at the UI thread's dispatcher.</summary>
        public static void SetUIThreadMarshaller(Action<Action> uiThreadMarshaller)
        {
            marshaller = uiThreadMarshaller;
        }

        public static void OnUIThread(this Action action)
        {
            marshaller(action);
        }
    }

    public interface IHandle
    {
    }

    public interface IHandle<in TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void PublishOnUIThread(object message);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> subscribers = new List<object>();

        public void Subscribe(object subscriber)
        {
            lock (this.subscribers)
            {
                // Adds the same subscriber again on a second call, so its Handle then runs twice
                // per message, and keeps it strongly referenced; Caliburn.Micro holds subscribers
                // weakly and ignores a repeated Subscribe.
                this.subscribers.Add(subscriber);
            }
        }

        /// <summary>Hands the message to every subscriber's Handle for its type, on the UI thread.</summary>
        public void PublishOnUIThread(object message)
        {
            object[] receivers;
            lock (this.subscribers)
            {
                receivers = this.subscribers.ToArray();
            }

            Execute.OnUIThread(() =>
            {
                foreach (var subscriber in receivers)
                {
                    foreach (var handler in subscriber.GetType().GetInterfaces()
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                                    && i.GetGenericArguments()[0].IsInstanceOfType(message)))
                    {
                        handler.GetMethod("Handle").Invoke(subscriber, new[] { message });
                    }
                }
            });
        }
    }

    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }
}
