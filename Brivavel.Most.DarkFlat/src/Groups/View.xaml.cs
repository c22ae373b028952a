/*
 * Code-behind of the groups panel. It keeps a groups model and listens to its ActiveChanged event.
 * It rebuilds the view model whenever the model instance changes and re-raises active-group
 * changes as the key of the active group.
 */
namespace Brivavel.Most.DarkFlat.Groups
{
	using Brivavel.Most.DarkFlat.Modifications;
	using System.Windows;
	using System.Windows.Controls;
	public partial class View
	{
		#region Fields
		private Modification.Model.Groups model;
        private ViewModel? viewModel;
        public Handlers Handler; 
		#endregion

		public View()
		{
			InitializeComponent();
		}

		public Modification.Model.Groups Model 
        {
            get => this.model;
            set
            {
                // The old model is unsubscribed before the new one is subscribed, so only one
                // model drives ActiveChanged. The final call reports the new active key at once.
                if (!ReferenceEquals(this.model, value))
                {
                    this.Unsubscribe(this.model);
                    this.model = value;
                    this.Subscribe(this.model);
                    this.ViewModel = Factory.ViewModel(value);
                    this.OnActiveChanged(this, this.Model?.Active);
                }
            }
		}
        private void Subscribe(Modification.Model.Groups model)
        {
            if (model is not null)
            {
                model.ActiveChanged += OnActiveChanged;
            }
        }
		private void Unsubscribe(Modification.Model.Groups model)
        {
            if (model is not null)
            {
                model.ActiveChanged -= OnActiveChanged;
            }
        }
		public ViewModel? ViewModel
        {
            get => this.viewModel;
            protected set
			{
				// DataContext and the field always hold the same object, and ViewModelChanged
				// fires on every set, even when the value is unchanged.
				this.DataContext = this.viewModel = value;
                this.ViewModelChanged?.Invoke(this, value);
			}
        }
        public event System.EventHandler<ViewModel?>? ViewModelChanged;
		public string? Active
        {
            get => this.Model?.Active?.Key;        
		}
		
        public event System.EventHandler<string?>? ActiveChanged;
		private void OnActiveChanged(object? sender, Modification.Model.Group? e)
            => this.ActiveChanged?.Invoke(this, this.Active);

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Clicking a group sets IsActive on its view model.
            if ((sender as FrameworkElement)?.DataContext is Group.ViewModel vm)
                vm.IsActive = true;
        }


	}
}
