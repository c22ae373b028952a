/*
 * A user control that shows a list of languages in a popup. Setting Model generates a view model,
 * and setting the view model rebuilds the DataContext from it. While loaded, the control listens
 * for display-name changes; on each one it closes the popup, tells the view model the selection
 * changed and rebuilds the DataContext. The button toggles the popup and keeps the view model's
 * IsExpanded flag in step with it.
 */
using Talritra.Application;
using Talritra.Application.Factory;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Brivavel.Most.DarkFlat.Languages
{
    public partial class View : UserControl
    {
        public View()
        {
            InitializeComponent();
        }

        private IEnumerable<Talritra.Application.Model.Language>? model = null;
        public IEnumerable<Talritra.Application.Model.Language>? Model
        {
            get => model;
            set
            {
                // Only a different reference triggers generation, so assigning the same sequence
                // again keeps the current view model; null is passed on to Generate as is.
                if (model != value)
                {
                    model = value;
                    ViewModel = Talritra.Application.Factory.ViewModel.Languages.Generate(value);
                }
            }

        }

        private Talritra.Application.ViewModel.Languages? viewModel = null;
        public Talritra.Application.ViewModel.Languages? ViewModel
        {
            get => viewModel;
            protected set
            {
                viewModel = value;
                // The DataContext is rebuilt on every assignment, even when the same view model is
                // set again.
                DataContext = Talritra.Application.Factory.ViewModel.Languages.Build(value);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached on load and removed on unload, so it runs only while the
            // control is in the visual tree.
            Talritra.Application.Language.DisplayNameChanged += OnLanguageDisplayNameChanged;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Talritra.Application.Language.DisplayNameChanged -= OnLanguageDisplayNameChanged;
        }

        private void OnLanguageDisplayNameChanged(object? sender, string? e)
        {
            ItemsPopup.IsOpen = false;
            ViewModel?.OnSelectedChanged();
            DataContext = Talritra.Application.Factory.ViewModel.Languages.Build(viewModel);
        }

        private void CheckExpanded()
        {
            // When the flag matches the popup, the popup is toggled: both false opens it and the
            // flag becomes true. When they differ, the popup is left as it is and only the flag is
            // synced to it.
            if (ViewModel.IsExpanded == ItemsPopup.IsOpen)
            {
                ItemsPopup.IsOpen = !ItemsPopup.IsOpen;
            }

            ViewModel.IsExpanded = ItemsPopup.IsOpen;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CheckExpanded();
        }

        private void ItemsPopup_Closed(object? sender, System.EventArgs e)
        {
            // This runs however the popup closes, including the close on a name change, so the
            // next click opens it again.
            ViewModel.IsExpanded = false;
        }
    }
}
