/*
 * Keeps the groups list in step with the modification state and the active client. It watches the
 * groups view for a new view model, the modifications view for state changes, the clients view for
 * a new active client, and that client's modification container for changes. Each of these events
 * runs Update. Update sets whether the group list is enabled and whether the modifications view is
 * frozen, but only once the modifications view, a client and a view model are all present; until
 * then both flags keep their previous values.
 */
using Brivavel.Most.DarkFlat.Clients;
using Brivavel.Most.DarkFlat.Modifications;
using Brivavel.Most.Engine.Model;

using Talritra.Application;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using States = Brivavel.Most.Background.Modifications.Model.States;

namespace Brivavel.Most.DarkFlat.Groups.Handler
{
    using Client = Brivavel.Most.Engine.Model.Client;

    /// <summary>
    /// Управляет состоянием <see cref="Group"/>
    /// </summary>
    public class ReadOnlyMaker : IDisposable
    {
        #region Properties

        /// <summary>
        /// Состояния модификаций, при которых список групп доступен
        /// </summary>
        public HashSet<States> EnabledStates = new()
            {
                States.Normal,
                States.Modified,
                States.Unavailable,
            };


        #endregion

        #region Infrastructure members

        #region IDisposable

        /// <summary>
        /// Setting each link to null unsubscribes it, and clearing Clients also clears Client
        /// through its setter, which removes the container handler.
        /// </summary>
        public void Dispose()
        {
            Clients      = null;
            View         = null;
            Modifications = null;
        }
        
        #endregion

        #endregion

        #region Fields

        #region Links

        private View view;
        private Modifications.View modifications;
        private Clients.View clients;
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
                    Unsubscribe(view);
                    view = value;
                    Subscribe(view);
                    // Each link setter reruns Update after resubscribing, so a new link is
                    // reflected at once.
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
        /// Модели модификаций
        /// </summary>
        public Modifications.View Modifications
        {
            get => modifications;
            set
            {
                if (modifications != value)
                {
                    Unsubscribe(modifications);
                    modifications = value;
                    Subscribe(modifications);
                    Update();
                }
            }
        }
        private void Subscribe(Modifications.View modifications)
        {
            if (modifications != null) { modifications.StateChanged += OnModificationsStateChanged; }
        }
        private void Unsubscribe(Modifications.View modifications)
        {
            if (modifications != null) { modifications.StateChanged -= OnModificationsStateChanged; }
        }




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
                    // The active client is taken when the clients view is attached; later changes
                    // arrive through ActiveChanged.
                    Client = clients?.Active;
                }
            }
        }
        private void Subscribe(Clients.View context)
        {
            if (context != null) { context.ActiveChanged += OnClientChanged; }
        }
        private void Unsubscribe(Clients.View context)
        {
            if (context != null) { context.ActiveChanged -= OnClientChanged; }
        }


        public Client Client
        {
            get => client;
            // Client is set only from within this class or its subclasses, following the clients
            // view.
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
            // The container handler is attached only if the client has a modification collection
            // at that moment.
            if (client?.Modifications != null) { client.Modifications.ContainerChanged += OnModificationsChanged; }
        }
        private void Unsubscribe(Client client)
        {
            if (client?.Modifications != null) { client.Modifications.ContainerChanged -= OnModificationsChanged; }
        }




        private void OnClientChanged(object? sender, Client e) => Client = e;


        /// <summary>
        /// The installer applies the modifications on its own thread, so the container change is
        /// handed to the UI thread that owns the group panel.
        /// </summary>
        private void OnModificationsChanged() => System.Windows.Application.Current?.Dispatcher.Invoke(Update);


        private void OnModificationsStateChanged(object? sender, States e) => Update();


        /// <summary>
        /// A replaced view model is updated at once, so it gets the current enabled state.
        /// </summary>
        private void OnViewModelChanged(object? sender, ViewModel e) => Update();


        private void Update()
        {
            if (Modifications != null && Client != null && ViewModel != null)
            {
                // Frozen means the modification state is outside EnabledStates, for example any
                // state other than Normal, Modified or Unavailable.
                var isFrozen      = !EnabledStates.Contains(Modifications.State);
                // A client without a configuration counts as a first run, which disables the list
                // without freezing the modifications.
                var isNotFirstRun = Client.Configuration != null;

                // Example: state Modified with a configured client gives IsEnabled true and
                // IsFrozen false, while any state outside EnabledStates gives IsEnabled false and
                // IsFrozen true whether or not the client is configured.
                ViewModel.IsEnabled   = isNotFirstRun && !isFrozen;
                Modifications.IsFrozen = isFrozen;
            }
        }
    }
}
