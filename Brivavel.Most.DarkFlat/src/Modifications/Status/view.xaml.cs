/*
 * Code-behind for the modification status panel. Setting Model builds a status view model from
 * that model and the panel's own download progress object, and makes it the data context. The
 * other properties and events pass straight through to the current Model or to DownloadProgress,
 * so Model must be set before any of the Model-backed members are used.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Brivavel.Most.Background;
using static Brivavel.Most.CAT.Context;
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Engine;
using Brivavel.Most.Modification;

using Talritra;
using Talritra.Application;
using Talritra.Control;


namespace Brivavel.Most.DarkFlat.Modifications.Status
{
	using Background.Modifications;

	using Client.Play;

	using Install;

	public partial class View: UserControl
	{
		private Model model=null;
		private ViewModel viewModel = null;
		/// <summary>
		/// Created once per control and kept when Model changes, so progress state and IsProlonged
		/// handlers carry over to the next model.
		/// </summary>
		public Brivavel.Most.Background.Model DownloadProgress=new Brivavel.Most.Background.Model();

		public Model Model
		{
			get => model;
			set
			{
				// Assigning the same instance again is ignored. A different instance rebuilds the
				// view model and replaces the data context.
				if (!ReferenceEquals(model, value))
					ViewModel = Factory.ViewModel(model=value, DownloadProgress);
			}
		}

		public ViewModel ViewModel
		{
			get => viewModel;
			set => DataContext = viewModel = value;
		}

		public Model.States State
		{
			get => Model.State;
			set => Model.State = value;
		}

		public event EventHandler<Model.States> StateChanged
		{
			add => Model.StateChanged += value;
			remove => Model.StateChanged -= value;
		}

		public bool IsProlonged
		{
			get => DownloadProgress.IsProlonged;
			set => DownloadProgress.IsProlonged = value;
		}

		public event EventHandler<bool> IsProlongedChanged
		{
			add => DownloadProgress.IsProlongedChanged += value;
			remove => DownloadProgress.IsProlongedChanged -= value;
		}

		public Brivavel.Most.Modification.Install.Model Metrics
		{
			get => Model.Metrics;
			set => Model.Metrics = value;
		}

		public event EventHandler<Brivavel.Most.Modification.Install.Model> MetricsChanged
		{
			add => Model.MetricsChanged += value;
			remove => Model.MetricsChanged -= value;
		}

		public string CorruptedModification
		{
			get => Model.CorruptedModification;
			set => Model.CorruptedModification = value;
		}

		public event EventHandler<string> CorruptedModificationChanged
		{
			add => Model.CorruptedModificationChanged += value;
			remove => Model.CorruptedModificationChanged -= value;
		}

		public View()
		{
			InitializeComponent();
		}
	}
}
