namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    /// Base class for view models that act as dialogs.
    /// </summary>
    public abstract class DialogViewModel : AsyncTaskTriggerViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected DialogViewModel() : base()
        {

        }

        private bool _result;

        /// <summary>
        /// The result of the dialog.
        /// </summary>
        public bool Result
        {
            get { return _result; }
            // Only OnOk and OnCancel set the result, so callers read it after the dialog closes.
            private set { _result = value; }
        }

        /// <summary>
        /// Sets the Ok result and closes the dialog.
        /// </summary>
        public virtual void OnOk()
        {
            Result = true;
            // The result is passed to TryClose, so a window opened as a dialog returns true for OK
            // and false for Cancel.
            TryClose(Result);
        }

        /// <summary>
        /// Sets the Cancel result and closes the dialog.
        /// </summary>
        public virtual void OnCancel()
        {
            Result = false;
            TryClose(Result);
        }
    }
}
