/*
 * Wraps an engine client for display on top of the installed-modifications view model. Setting
 * Model moves the IsActiveChanged subscription to the new client, rebuilds the modification data
 * through Factory.Build and then raises ModelChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Brivavel.Most.DarkFlat.Modifications.Installed;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Client
{
	public class ViewModel : Modifications.Installed.ViewModel
	{
		protected Engine.Model.Client model;
		public Engine.Model.Client Model
		{
			get => model;
			set
			{
				if (ReferenceEquals(model, value))
					return;

				// Unsubscribing first keeps the old client from notifying this view model.
				Unsubscribe(model);
				model = value;
				Modifications.Installed.Factory.Build(this, value);
				Subscribe(value);

				// Raised after Build and Subscribe, so handlers see the rebuilt state.
				ModelChanged?.Invoke(this, value);
			}
		}

		private void Subscribe(Engine.Model.Client model)
		{
			if (model != null)
				model.IsActiveChanged += OnIsActiveChanged;
		}

		private void Unsubscribe(Engine.Model.Client model)
		{
			if (model != null)
				model.IsActiveChanged -= OnIsActiveChanged;
		}

		public event EventHandler<Engine.Model.Client> ModelChanged;

		public string Path
			=> model?.Path;

		public string Title
			=> model?.Title;

		public string Platform
			=> model?.Platform;

		public bool IsActive
		{
			// With no model the entry reads as inactive, and setting it does nothing.
			get => model?.IsActive ?? false;
			set
			{
				if (model is not null)
					model.IsActive = value;
			}
		}

		/// <summary>
		/// Only IsActive is re-announced; Path, Title and Platform raise nothing.
		/// </summary>
		private void OnIsActiveChanged(object sender, bool isActive)
			=> OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsActive)));
	}
}
