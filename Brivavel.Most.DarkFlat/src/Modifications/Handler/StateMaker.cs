/*
 * Derives the modifications state and install metrics whenever the view's model is replaced or
 * updated. It passes the model, the client's configuration names and hash code rules to
 * Factory.State and writes both results back to the view. Only the Unknown, Normal and Modified
 * states are recomputed; any other state is left untouched. The view must be set through View,
 * which moves the subscriptions and recomputes at once.
 */
using System;

using System.Collections.Generic;

using Brivavel.Model;

using States = Brivavel.Most.Background.Modifications.Model.States;

namespace Brivavel.Most.DarkFlat.Modifications.Handler
{
    public class StateMaker : IDisposable
    {
        private View view;

        public void Dispose()
        {
        }

        public View View
        {
            get => this.view;
            set
            {
                if (this.view != value)
                {
                    this.Unsubscribe(this.view);
                    this.view = value;
                    this.Subscribe(this.view);
                    // Recomputing on assignment gives a view already in one of those states fresh
                    // metrics without waiting for an event.
                    this.Update();
                }
            }
        }

        private void Subscribe(View modifications)
        {
            if (modifications != null)
            {
                // Replacing the model and updating it in place both lead to the same recompute.
                modifications.ModelChanged += new System.EventHandler<Engine.Model.Modifications>(this.OnModificationsChanged);
                modifications.ModelUpdated += new System.EventHandler<Engine.Model.Modifications>(this.OnModificationsChanged);
            }
        }

        private void Unsubscribe(View modifications)
        {
            if (modifications != null)
            {
                modifications.ModelUpdated -= new System.EventHandler<Engine.Model.Modifications>(this.OnModificationsChanged);
                modifications.ModelChanged -= new System.EventHandler<Engine.Model.Modifications>(this.OnModificationsChanged);
            }
        }

        public Engine.Model.Modifications Model => this.View.Model;

        /// <summary>
        /// A null anywhere along this chain passes null rules to Factory.State.
        /// </summary>
        public HashCodeRules HashCodeRules => this.Model?.Client?.Configuration?.HashCodeRules;

        /// <summary>
        /// Names come from the view's client, while HashCodeRules come from the model's client.
        /// </summary>
        public HashSet<string> Names => this.View.Client?.Configuration?.Names;

        public States State
        {
            get => this.View.State;
            set => this.View.State = value;
        }

        public Modification.Install.Model Metrics
        {
            get => this.View.Metrics;
            set => this.View.Metrics = value;
        }

        /// <summary>
        /// With no model, the modifications count as read-only.
        /// </summary>
        public bool IsReadOnly => this.Model?.IsReadOnly ?? true;

        private void OnModificationsChanged(object sender, Engine.Model.Modifications e)
        {
            this.Update();
        }

        private void Update()
        {
            if (this.State == States.Unknown || this.State == States.Normal || this.State == States.Modified)
            {
                var state = Factory.State(this.Model, this.Names, this.HashCodeRules, out Modification.Install.Model metrics);
                // Metrics are written before State, so anything reacting to the state change
                // already sees matching metrics.
                this.Metrics = metrics;
                this.State = state;
            }
        }
    }
}
