/*
 * Status view model that adds the first-start flag to the base configuration view model and
 * exposes the main window's clients menu item for bindings.
 */
namespace Brivavel.Most.DarkFlat.Configurations.Status
{ 
    public class ViewModel : Background.Configurations.ViewModel
    {
        public ViewModel(Model model, Background.Model downloadProgress) : base(model, downloadProgress)
        {
        }

        protected override void Subscribe(Background.Configurations.Model? status)
        {
            base.Subscribe(status);
            // Besides the base subscriptions, listens for first-start changes so that bindings on
            // IsFirstStart refresh.
            if (status != null) { (status as Model)!.IsFirstStartChanged += OnIsFirstStartChanged; }
        }

        protected override void Unsubscribe(Background.Configurations.Model? status)
        {
            base.Unsubscribe(status);
            if (status != null) { (status as Model)!.IsFirstStartChanged -= OnIsFirstStartChanged; }
        }



        #region Properties

        public bool IsFirstStart
        {
            // Reads false when there is no status model of this type.
            get => (status as Model)?.IsFirstStart is true;
            set => (status as Model)!.IsFirstStart = value;
        }


        public DarkFlat.Menu.Item.Model MenuItem => Context.View.MainWindow.Menu.Clients;


        #endregion

        #region Event handlers

        private void OnIsFirstStartChanged(object? sender, bool e) => OnPropertyChanged(nameof(IsFirstStart));

        #endregion
    }
}
