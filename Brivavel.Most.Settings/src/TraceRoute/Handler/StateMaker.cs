using System;
using States = Brivavel.Most.Background.TraceRoute.Model.States;

namespace Brivavel.Most.Settings.TraceRoute.Handler
{
    /// <summary>
    /// Follows the trace model of the view: a trace asked for from the screen (state Trace) is
    /// started, and every state is shown as its report.
    /// </summary>
    public class StateMaker : IDisposable
    {
        private View view;

        public void Dispose()
        {
            View = null;
        }

        public View View
        {
            get => view;
            set
            {
                if (view != value)
                {
                    Unsubscribe(view);
                    view = value;
                    Subscribe(view);
                    Update();
                }
            }
        }

        private void Subscribe(View view)
        {
            if (view != null)
            {
                view.Model.StateChanged += OnStateChanged;
            }
        }

        private void Unsubscribe(View view)
        {
            if (view != null)
            {
                view.Model.StateChanged -= OnStateChanged;
            }
        }

        /// <summary>
        /// The model raises its changes on the UI thread, also those the tracer makes.
        /// </summary>
        private void OnStateChanged(object sender, States e)
        {
            Update();
        }

        private void Update()
        {
            if (view != null)
            {
                view.Document = Factory.Generate(view.Model);
                if (view.Model.State == States.Trace)
                {
                    Background.TraceRoute.Storage.Trace(view.Model);
                }
            }
        }
    }
}
