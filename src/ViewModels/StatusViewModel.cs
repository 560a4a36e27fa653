/*
 * Holds the status text, starting at "Ready", and replaces it with the message of each
 * StatusMessageEventArgs published through the Caliburn.Micro event aggregator.
 */
namespace Norlevex.Launcher.ViewModels
{
    using Norlevex.Events;
    using Caliburn.Micro;

    public class StatusViewModel : PropertyChangedBase, IHandle<StatusMessageEventArgs>
    {
        private readonly IEventAggregator eventAggregator;
        private string statusMessage = "Ready";

        public StatusViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;

            // The aggregator routes each published StatusMessageEventArgs to the IHandle
            // implementation below.
            this.eventAggregator.Subscribe(this);
        }

        public string StatusMessage
        {
            get { return this.statusMessage; }
            set
            {
                // An equal message raises no change notification, and string.Equals accepts null
                // on either side.
                if (string.Equals(value, this.statusMessage)) return;
                this.statusMessage = value;
                this.NotifyOfPropertyChange("StatusMessage");
            }
        }

        void IHandle<StatusMessageEventArgs>.Handle(StatusMessageEventArgs message)
        {
            this.StatusMessage = message.Message;
        }
    }
}
