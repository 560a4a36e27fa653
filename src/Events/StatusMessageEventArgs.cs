namespace Norlevex.Events
{
    using System;

    /// <summary>
    /// A text for the status bar.
    /// </summary>
    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; }
    }
}
