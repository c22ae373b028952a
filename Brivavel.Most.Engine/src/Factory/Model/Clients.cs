/*
 * Converts between a stored list of raw client records and the engine's client collection, and
 * runs the repair pass over every client. Loading goes through Client.Add, so records with the
 * same normalized path become one client, and records that fail to generate are dropped.
 */
using System.Collections.Generic;
using RawClient = Brivavel.Model.Raw.Client;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Clients
    {
        /// <summary>
        /// A null list gives an empty collection, not null.
        /// </summary>
        public static Engine.Model.Clients Generate(List<RawClient> rawClients)
        {
            Engine.Model.Clients clients = new Engine.Model.Clients();

            if (rawClients is not null)
            {
                foreach(var rawClient in rawClients)
                {
                    Client.Add(clients, rawClient);
                }
            }

            return clients;
        }

        /// <summary>
        /// A null model gives null, and clients whose conversion returns null are skipped.
        /// </summary>
        public static List<RawClient> Generate(Engine.Model.Clients model)
        {
            List<RawClient> rawClients = null;
            
            if (model is not null)
            {
                rawClients = new List<RawClient>();

                foreach (var client in model)
                {
                    var rawClient = Client.Generate(client);

                    if (rawClient is not null)
                    {
                        rawClients.Add(rawClient);
                    }
                }
            }

            return rawClients;
        }

        /// <summary>
        /// Each client is repaired in turn; Repairer logs failures, so one broken client does not
        /// stop the others.
        /// </summary>
        public static void Repair(Engine.Model.Clients model)
        {
            foreach (var client in model)
            {
                Client.Repair(client);
            }
        }
    }
}
