/*
 * Keeps the modifications list in step with the active client. It follows the client chosen in the
 * shared view context and points the shared modifications model at that client's modifications. It
 * rebuilds the item view model when the language, the configurations state, the model, the active
 * group or the client's modifications change. All state lives in the shared Context views; this
 * class only reads and writes them. The constructor attaches five context handlers, and Dispose
 * detaches them and the client's update handler.
 */
using System;
using System.Windows;

using Brivavel.Most.DarkFlat.Modifications.Item;
using Brivavel.Most.Engine.Model;

using States = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.DarkFlat.Modifications.Handler
{
    using Client = Brivavel.Most.Engine.Model.Client;

    public class Selector : IDisposable
    {
        public Selector()
        {
            Talritra.Application.Language.NameChanged += new System.EventHandler<string>(this.OnLanguageChanged);
            Context.View.Configurations.StateChanged += new EventHandler<Background.Configurations.Model.States>(this.OnConfigurationsStateChanged);
            Context.View.Modifications.ModelChanged += new System.EventHandler<Engine.Model.Modifications>(this.OnModelChanged);
            Context.View.Modifications.Groups.ActiveChanged += new System.EventHandler<string>(this.OnGroupChanged);
            Context.View.Clients.ActiveChanged += new System.EventHandler<Client>(this.OnClientChanged);

            // The handlers are attached before this assignment, so if the view raises ModelChanged
            // for the new model, Update runs through OnModelChanged.
            this.Client = Context.View.Clients.Active;
        }

        public void Dispose()
        {
            Talritra.Application.Language.NameChanged -= new System.EventHandler<string>(this.OnLanguageChanged);
            Context.View.Configurations.StateChanged -= new EventHandler<Background.Configurations.Model.States>(this.OnConfigurationsStateChanged);
            Context.View.Modifications.ModelChanged -= new System.EventHandler<Engine.Model.Modifications>(this.OnModelChanged);
            Context.View.Modifications.Groups.ActiveChanged -= new System.EventHandler<string>(this.OnGroupChanged);
            Context.View.Clients.ActiveChanged -= new System.EventHandler<Client>(this.OnClientChanged);
            // The client's update handler was attached in the Client setter, not above, so it is
            // removed here through Unsubscribe.
            this.Unsubscribe(this.client);
        }

        private Engine.Model.Modifications Model
        {
            get => Context.View.Modifications.Model;
            set => Context.View.Modifications.Model = value;
        }

        private Item.ViewModel ViewModel
        {
            get => Context.View.Modifications.ViewModel;
            set => Context.View.Modifications.ViewModel = value;
        }

        public States State => Context.View.Configurations.State;

        private Client client;
        private Client Client
        {
            get => this.client;
            set
            {
                // A notice for the client already held changes nothing.
                if (this.client != value)
                {
                    this.Unsubscribe(this.client);
                    this.client = value;
                    this.Subscribe(this.client);
                    // A null client sets Model to null, and Update then leaves the current list as
                    // it is.
                    this.Model = this.client?.Modifications;
                }
            }
        }

        private void Subscribe(Client client)
        {
            if (client != null)
            {
                client.ModificationsUpdated += new System.EventHandler<Engine.Model.Modifications>(this.OnModelUpdated);
            }
        }

        private void Unsubscribe(Client client)
        {
            if (client != null)
            {
                client.ModificationsUpdated -= new System.EventHandler<Engine.Model.Modifications>(this.OnModelUpdated);
            }
        }

        private DarkFlat.Groups.View Groups => Context.View.Modifications.Groups;

        private void OnConfigurationsStateChanged(object sender, States e)
        {
            this.Update();
        }

        private void OnClientChanged(object sender, Client e)
        {
            this.Client = e;
        }

        private void OnLanguageChanged(object sender, string e)
        {
            this.Update();
        }

        private void OnGroupChanged(object sender, string e)
        {
            this.Update();
        }

        private void OnModelChanged(object sender, Engine.Model.Modifications e)
        {
            this.Update();
        }

        private void OnModelUpdated(object sender, Engine.Model.Modifications e)
        {
            this.Update();
            // The list is rebuilt before the view is told of the update, so whatever the view does
            // next works on the new list.
            Context.View.Modifications.OnModelUpdated();
        }

        private void Update()
        {
            if (this.Model != null)
            {
                // The list is rebuilt only once the configurations are Done. In any other state
                // the current ViewModel stays.
                if (this.State == States.Done)
                {
                    // A missing group view passes null as the group. If Generate returns null, the
                    // null-conditional calls skip Suspend and Resume.
                    var viewModel = Item.Factory.Generate(Talritra.Application.Language.Name, this.Groups?.Active, this.Client);
                    viewModel?.Suspend();
                    this.ViewModel = Item.Factory.Build(viewModel, this.Model.Selected);
                    // Resume comes after the assignment, so whatever it triggers already finds the
                    // new view model in the shared context.
                    viewModel?.Resume();
                }
            }
        }
    }
}
