/*
 * Keeps each group's hint in the view model in step with the active client's configuration and the
 * current language. Setting Clients subscribes to active-client changes and to the static
 * language-name event, then moves the client, whose configuration changes are also watched. View
 * model, client, configuration and language changes all lead to Update, which acts only once both
 * a configuration and a view model exist, so the links can be set in any order.
 */
using Brivavel.Most.DarkFlat.Clients;
using Brivavel.Most.Engine.Model;

using Talritra.Application;

using System;
using System.Runtime.CompilerServices;

namespace Brivavel.Most.DarkFlat.Groups.Handler
{
    using Client = Brivavel.Most.Engine.Model.Client;

    /// <summary>
    /// Управляет подсказками
    /// </summary>
    public class UpdateHints : IDisposable
    {
        #region Infrastructure members

        #region IDisposable

        /// <summary>
        /// Clearing the links unsubscribes the language and client handlers through the setters.
        /// </summary>
        public void Dispose()
        {
            Clients      = null;
            View         = null;
        }

        #endregion

        #endregion

        #region Fields

        #region Links

        private View view;
        private Clients.View clients;
        /// <summary>
        /// The client is held apart from Clients.Active so the configuration handler is removed
        /// from the same client it was added to, even after the active client changes.
        /// </summary>
        private Client client;

        #endregion

        #endregion



        /// <summary>
        /// Модель
        /// </summary>
        public ViewModel ViewModel => View?.ViewModel;

        public View View
        {
            get => view;
            set
            {
                if (view != value)
                {
                    // Unsubscribing before the reference is replaced keeps the old view from
                    // calling Update on this instance.
                    Unsubscribe(view);
                    view = value;
                    Subscribe(view);
                    // Hints are refreshed at once for the new view model; with a null view, Update
                    // does nothing.
                    Update();
                }
            }
        }
        private void Subscribe(View view)
        {
            if (view != null) { view.ViewModelChanged += OnViewModelChanged; }
        }
        private void Unsubscribe(View view)
        {
            if (view != null) { view.ViewModelChanged -= OnViewModelChanged; }
        }



        /// <summary>
        /// Активный конфиг
        /// </summary>
        public Configuration.Model.Configuration Configuration => Clients?.Active?.Configuration;


        /// <summary>
        /// Клиент
        /// </summary>
        public Clients.View Clients
        {
            get => clients;
            set
            {
                if (clients != value)
                {
                    Unsubscribe(clients);
                    clients = value;
                    Subscribe(clients);
                    // Going through the Client setter moves the configuration subscription with
                    // the client, and a null clients view clears both.
                    Client = clients?.Active;
                }
            }
        }
        private void Subscribe(Clients.View context)
        {
            if (context != null)
            {
                context.ActiveChanged += OnClientChanged;
                // The language handler is static, so it must be removed in Unsubscribe or this
                // instance stays alive and keeps updating.
                Talritra.Application.Language.NameChanged += OnLanguageChanged;
            }
        }
        private void Unsubscribe(Clients.View context)
        {
            if (context != null)
            {
                Talritra.Application.Language.NameChanged -= OnLanguageChanged;
                context.ActiveChanged -= OnClientChanged;
            }
        }


        public Client Client
        {
            get => client;
            protected set
            {
                if (client != value)
                {
                    Unsubscribe(client);
                    client = value;
                    Subscribe(client);
                    Update();
                }
            }
        }
        private void Subscribe(Client client)
        {
            if (client != null) { client.ConfigurationChanged += OnConfigurationChanged; }
        }
        private void Unsubscribe(Client client)
        {
            if (client != null) { client.ConfigurationChanged -= OnConfigurationChanged; }
        }






        private void OnLanguageChanged(object? sender, string e) => Update();


        /// <summary>
        /// The setter refreshes and re-subscribes only when the reported client differs from the
        /// held one.
        /// </summary>
        private void OnClientChanged(object? sender, Client e) => Client = e;


        private void OnConfigurationChanged(object? sender, Configuration.Model.Configuration e) => Update();


        private void OnViewModelChanged(object? sender, ViewModel e) => Update();


        /// <summary>
        /// Requires an active configuration and a view model; otherwise existing hints are left
        /// untouched.
        /// </summary>
        private void Update()
        {
            // Configuration is read from Clients.Active on each call, not from the client field,
            // so both must be set for anything to happen.
            if (Configuration != null && ViewModel != null)
            {
                var language = Language.Name;
                // The explicit element type makes foreach cast each item to Group.ViewModel, and
                // null items are skipped below.
                foreach (Group.ViewModel @group in ViewModel)
                {
                    if (@group != null)
                    {
                        // A group missing from the configuration gets a null hint, clearing any
                        // earlier text.
                        var item = Configuration.Find(@group.Key);
                        @group.Hint = item?.LocalizedName;
                    }
                }
            }
        }
    }
}
