/*
 * Carries the state and findings of a route trace between the tracer and the UI. State sits in a
 * named ValueQueue, and StateChanged forwards its change event. The other properties are filled by
 * the tracer as each step succeeds.
 */
using Brivavel.Most.Web.Model;
using System;
using System.Net;

namespace Brivavel.Most.Background.TraceRoute
{
    public class Model
    {
        /// <summary>
        /// Trace is the UI state; Tracing through NoInternet are set by the tracer.
        /// </summary>
        public enum States
        {
            Unknown,
            // UI states
            Trace,
            // Process states
            Tracing,
            Error,
            Traced,
            NoInternet,
            // Final state
            Done
        }

        private Talritra.Application.Model.ValueQueue<States> state = new Talritra.Application.Model.ValueQueue<States>( "TraceRoute", States.Unknown );

        public States State
        {
            get
            {
                return state.Value;
            }
            set
            {
                state.Value = value;
            }
        }

        public event EventHandler<States> StateChanged
        {
            add { state.Changed += value; }
            remove { state.Changed -= value; }
        }

        public string Url { get; set; }
        public string[] Information { get; set; }
        public Files Files { get; set; }
        public System.Net.IPHostEntry Host { get; set; }
        public System.Net.IPHostEntry Mirror { get; set; }
        public System.Net.IPAddress[] Route { get; set; }
        /// <summary>
        /// Set to the exception that ended a failed trace. Each trace resets it to null when it
        /// starts.
        /// </summary>
        public Exception Error { get; set; }
    }
}
