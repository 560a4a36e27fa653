namespace Norlevex.Launcher.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Caliburn.Micro;

    /// <summary>
    /// Takes the UI thread's part in place of WPF's dispatcher: it records each busy-cursor state that
    /// SetBusyStatus asks for and runs nothing else sent there (the cursor and message boxes are WPF),
    /// and collects the errors of the async void handlers that Run starts, as the application would.
    /// </summary>
    internal sealed class UiThreadRecorder : SynchronizationContext, IDisposable
    {
        private readonly List<bool> busyStates = new List<bool>();
        private readonly List<Exception> errors = new List<Exception>();

        public UiThreadRecorder()
        {
            Execute.SetUIThreadMarshaller(action =>
            {
                var isBusy = action.Target?.GetType().GetField("isBusy");
                if (isBusy != null)
                {
                    lock (this.busyStates)
                    {
                        this.busyStates.Add((bool)isBusy.GetValue(action.Target));
                    }
                }
            });
        }

        public bool[] BusyStates
        {
            get { lock (this.busyStates) return this.busyStates.ToArray(); }
        }

        public Exception[] Errors
        {
            get { lock (this.errors) return this.errors.ToArray(); }
        }

        /// <summary>Starts an async void handler, which sends its error here.</summary>
        public void Run(Action handler)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                handler();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            base.Post(
                s =>
                {
                    try
                    {
                        callback(s);
                    }
                    catch (Exception e)
                    {
                        lock (this.errors)
                        {
                            this.errors.Add(e);
                        }
                    }
                },
                state);
        }

        public void Dispose()
        {
            Execute.SetUIThreadMarshaller(action => action());
        }
    }
}
