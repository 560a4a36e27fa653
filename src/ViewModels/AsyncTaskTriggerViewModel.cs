using System.Windows.Input;
using Caliburn.Micro;

namespace Norlevex.Launcher.ViewModels
{
    /// <summary>
    /// Base class for asynchronous view models that uses tasks.
    /// </summary>
    public abstract class AsyncTaskTriggerViewModel : Screen
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected AsyncTaskTriggerViewModel() : base()
        {

        }

        /// <summary>
        /// Set the applications busy status
        /// </summary>
        /// <param name="isBusy">Whether the application is busy or not</param>
        protected void SetBusyStatus(bool isBusy)
        {
            // The cursor override is global and must be set on the UI thread; passing null
            // restores the normal cursor per control.
            Execute.OnUIThread(() => { Mouse.OverrideCursor = isBusy ? Cursors.Wait : null; });
        }
    }
}
