/*
 * Mirrors a Clients collection as per-client view models built by Client.Factory, and exposes
 * NonEmptyClients, the subset whose model is not IsEmpty. The Model setter rebuilds the items and
 * rewires CollectionChanged. Later collection changes go through the base OnModelChanged, after
 * which NonEmptyClients is re-announced.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Brivavel.Most.DarkFlat.Client;
using Brivavel.Most.Engine.Model;

using Talritra.Control.ViewModel;

namespace Brivavel.Most.DarkFlat.Clients
{
	/// <summary>
	/// Представление модели <see cref="View"/>
	/// </summary>
	public class ViewModel : ObservableViewModel<Engine.Model.Client, Client.ViewModel>
	{
		private Engine.Model.Clients model;

		/// <summary>
		/// Модель клиентов
		/// </summary>
		public new Engine.Model.Clients Model
		{
			get => this.model;
			set
			{
				if (this.model != value)
				{
					if (this.model != null)
					{
						this.model.CollectionChanged -= this.OnModelChanged;
					}

					this.model = value;
					// Clearing first drops the view models of the previous collection before the
					// new clients are added.
					this.Clear();

					if (this.model != null)
					{
						foreach (Engine.Model.Client client in this.model)
						{
							this.Add(this.Generate(client));
						}

						this.model.CollectionChanged += this.OnModelChanged;
					}

					// The new model brings its own emptiness.
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsEmpty)));
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.NonEmptyClients)));
				}
			}
		}

		protected override Client.ViewModel Generate(Engine.Model.Client model)
		{
			return Client.Factory.ViewModel(model);
		}

		protected override Engine.Model.Client GetModel(Client.ViewModel viewModel)
		{
			// A null view model maps to a null client.
			return viewModel?.Model;
		}

		protected override void OnModelChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.OnModelChanged(sender, e);

			this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.NonEmptyClients)));
		}

		/// <summary>
		/// Список клиентов у которых есть модификации
		/// </summary>
		public IEnumerable<Client.ViewModel> NonEmptyClients
		{
			// Filtered anew on each enumeration; with three clients, one of them IsEmpty, it
			// yields two.
			get => this.Where(client => !client.Model.IsEmpty);
		}
	}
}
