/*
 * Code-behind of the configurations screen. It holds the configurations model and the Handlers,
 * and forwards state, first-start and prolonged flags and their events to its Status view and that
 * view's model, where the state processor reads and writes them.
 */
using System;

using States = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.DarkFlat.Configurations
{
    public partial class View
    {
        #region Fields

        private Configuration.Model.Configurations? model;

        #endregion

        public View()
        {
            InitializeComponent();
        }

        #region Properties

        public Handlers Handler;

        public Configuration.Model.Configurations Model
        {
            get => model;
            set
            {
                // For concurrent setters the lock makes the compare, assignment and notification
                // one step. ModelChanged is raised on the application dispatcher thread and Invoke
                // waits for the handlers; with no current application, no event is raised.
                lock (this)
                {
                    if (model != value)
                    {
                        model = value;
                        System.Windows.Application.Current?.Dispatcher.Invoke(
                                                                              () => ModelChanged?.Invoke(this, value)
                                                                             );
                    }
                }
            }
        }

        #region Handling

        public event EventHandler<Configuration.Model.Configurations?>? ModelChanged;

        #endregion


        /// <summary>
        /// Состояние
        /// </summary>
        public States State
        {
            get => Status.Model.State;
            set => Status.Model.State = value;
        }

        public event EventHandler<States>? StateChanged
        {
            // Handlers are attached to the status model itself, so they stay bound to the model
            // present when they subscribed.
            add => Status.Model.StateChanged += value;
            remove => Status.Model.StateChanged -= value;
        }


        /// <summary>
        /// Первый запуск?
        /// </summary>
        public bool IsFirstStart
        {
            get => Status.IsFirstStart;
            set => Status.IsFirstStart = value;
        }


        /// <summary>
        /// Загрузка длится долго?
        /// </summary>
        public bool IsProlonged
        {
            get => Status.IsProlonged;
            set => Status.IsProlonged = value;
        }

        public event EventHandler<bool>? IsProlongedChanged
        {
            add => Status.IsProlongedChanged += value;
            remove => Status.IsProlongedChanged -= value;
        }

        #endregion
    }
}
