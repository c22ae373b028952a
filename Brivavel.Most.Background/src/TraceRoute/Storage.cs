/*
 * Traces the network route to the content host in the background. Storage.Trace hands a model to
 * one shared Tracer. OnWork marks the model Tracing and runs Trace. Trace loads the host URL if
 * none is cached, reads CDN information and the file listing, resolves the host and its mirror,
 * and then probes the hops toward the host. Trace returns a final state instead of throwing, and
 * OnCompleted writes that state back to the model, using Done for a cancelled run.
 */
using Talritra.Application;
using Talritra.Application.Background;
using Brivavel.Most.Web;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace Brivavel.Most.Background.TraceRoute
{
    public static class Storage
    {
        private static readonly Tracer tracer = new Tracer();

        public static void Trace( Model model )
        {
            tracer.Run( model );
        }
    }

    public class Tracer : Worker
    {
        private const string PingData = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";

        /// <summary>
        /// The trace gives up after this many hops, as traceroute does.
        /// </summary>
        private const int MaxHops = 30;

        protected Model Route;

        public Tracer() :
            base( "TraceRoute" )
        {

        }

        public void Run( Model route )
        {
            this.Route = route;

            base.Run();
        }

        protected override void OnWork( object sender, DoWorkEventArgs e )
        {
            Route.State = Model.States.Tracing;

            using( new Talritra.AppLogger.Buffered() )
            {
                e.Result = Trace();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            try
            {
                if( e.Cancelled )
                {
                    Route.State = Model.States.Done;
                }
                else
                {
                    // If the work step itself threw, reading e.Result throws, and the catch then
                    // reports Error.
                    Route.State = (Model.States)e.Result;
                }
            }
            catch( Exception error )
            {
                Talritra.Logger.Log( error );
                Route.State = Model.States.Error;
            }
        }

        #region Trace

        /// <summary>
        /// Probes with a growing TTL, using one recursive call per hop. TtlExpired adds the
        /// replying router, TimedOut adds nothing for that hop, and Success adds the target and
        /// stops, as does the hop at MaxHops. Any other status throws and ends the trace.
        /// </summary>
        private List<IPAddress> Resolve( string hostNameOrAddress, int ttl )
        {
            var pingSender = new Ping();

            var options = new PingOptions(ttl, true);

            var buffer = Encoding.ASCII.GetBytes(PingData);

            PingReply reply = null;
            // Each probe waits up to 10000 ms, so 30 hops that all time out take about five
            // minutes.
            reply = pingSender.Send( hostNameOrAddress, 10000, buffer, options );

            var addresses = new List<IPAddress>();
            if( reply.Status == IPStatus.Success )
            {
                addresses.Add( reply.Address );
            }
            else
            if( reply.Status == IPStatus.TtlExpired || reply.Status == IPStatus.TimedOut )
            {
                if( reply.Status == IPStatus.TtlExpired )
                {
                    addresses.Add( reply.Address );
                }

                // Recursion depth equals the hop count. For a target three hops away, where hop 1
                // answers TtlExpired from router A, hop 2 times out and hop 3 succeeds, the result
                // is [A, target].
                if( ttl < MaxHops )
                {
                    addresses.AddRange( Resolve( hostNameOrAddress, ttl + 1 ) );
                }
            }
            else
            {
                throw new Exception( $"Reply status: {reply.Status}" );
            }

            return addresses;
        }

        private IPAddress[] Trace( IPHostEntry host )
        {
            // Starts at TTL 1, so the first probe expires at the first router.
            return Resolve( host.HostName, 1 ).ToArray();
        }

        private Model.States Trace()
        {
            var state = Model.States.Traced;
            try
            {
                Route.Error = null;

                // Each step fills the model in order. The first exception skips the rest and
                // leaves the later properties with their earlier values.
                Route.Url = Load();

                Route.Information = Web.CDN.Information.Load();
                Route.Files = WGET.Load();
                Route.Files.Log();

                Route.Host = Web.Factory.Resolve( Route.Url );
                Talritra.Logger.Log( $"[{Name}] Host: '{Route.Host?.HostName}'" );
                Route.Mirror = Web.Factory.Resolve( Route.Host );
                Talritra.Logger.Log( $"[{Name}] Mirror: '{Route.Mirror?.HostName}' ({Host.Address.ToString( Route.Mirror?.AddressList )})" );
                Route.Route = Trace( Route.Host );
            }
            catch( Exception e )
            {
                Route.Error = e;
                Talritra.Logger.Log( e );

                // Connection failures report NoInternet. Any other failure, including an
                // unexpected ping status, reports Error.
                if( Talritra.Exception.Reason.Web.IsConnectionException( e ) )
                {
                    state = Model.States.NoInternet;
                }
                else
                {
                    state = Model.States.Error;
                }
            }

            return state;
        }

        private string Load()
        {
            // The URL is fetched only when the cache has none, so later traces reuse it.
            if ( string.IsNullOrEmpty( Host.Cache.Url ) )
            {
                using( var client = new WebClient() )
                {
                    // Ties the worker's cancellation to the client's CancelAsync while the host is
                    // loading.
                    Register( () => client.CancelAsync() );

                    Host.Load( client );
                }
            }

            return Host.Cache.Url;
        }
        #endregion
    }
}
