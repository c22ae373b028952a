/*
 * Runs the configuration lifecycle from the status model's state. Each state change re-enters
 * Process, which loads, downloads, updates or shares the configuration through the background
 * storage, shows errors, or hands control to the menu once done. Two private flags record whether
 * a download or an update was attempted. They decide whether Actual leads to Update or Share,
 * whether Corrupted retries a download or reports an error, and what TryAgain repeats. All state
 * is read through the attached View: attaching a view subscribes to its state and
 * prolonged-loading events and runs Process at once.
 */
using Brivavel.Most.Background.Configurations;
using Brivavel.Most.DarkFlat.Configurations.Status;
using Brivavel.Most.DarkFlat.Menu;
using Brivavel.Most.Engine.Model;

using Talritra.Application;
using Talritra.Application.Handler;
using Talritra.CAT;

using System.Windows;
using System.Windows.Input;

using States = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.DarkFlat.Configurations.Handler
{ 
    /// <summary>
    /// Обработчик состояний конфигурации
    /// </summary>
    public class StateProcessor : WindowHandler
    {
        #region Infrastructure members

        #region IDisposable

        /// <summary>
        /// Clearing View through its setter detaches the event handlers before base disposal, and
        /// Process is not run because the view is now null.
        /// </summary>
        public override void Dispose()
        {
            View = null;
            base.Dispose();
        }

        #endregion

        #endregion

        #region Fields

        #region Links

        private View view;

        #endregion

        /// <summary>
        /// Both flags are set only to true, in Download and Update, so once set they stay set for
        /// the processor's lifetime.
        /// </summary>
        private bool wasDownloadAttempt;
        private bool wasUpdatedAttempt;

        #endregion

        public StateProcessor()
        {
            // Routes the TryAgain command to OnRepair.
            Bindings = new()
            {
                new(Talritra.Application.Commands.TryAgain, OnRepair),
            };
        }


        /// <summary>
        /// Модель
        /// </summary>
        public Status.Model Model => View.Status.Model;

        /// <summary>
        /// Прогресс
        /// </summary>
        public Background.Model DownloadProgress => View.Status.DownloadProgress;


        /// <summary>
        /// Представление
        /// </summary>
        public View View
        {
            get => view;
            set
            {
                // The equality check stops a reassignment of the same view from subscribing twice
                // or rerunning Process.
                if (view != value)
                {
                    Unsubscribe(view);
                    view = value;
                    Subscribe(view);
                    // Setting the view immediately runs the state machine for its current state; a
                    // null view has none.
                    if (view != null) { Process(); }
                }
            }
        }
        private void Subscribe(View view)
        {
            if (view != null)
            {
                view.StateChanged             += OnStateChanged;
                view.IsProlongedChanged       += OnIsProlongedChanged;
            }
        }
        private void Unsubscribe(View view)
        {
            if (view != null)
            {
                view.IsProlongedChanged       -= OnIsProlongedChanged;
                view.StateChanged             -= OnStateChanged;
            }
        }



        /// <summary>
        /// Состояние
        /// </summary>
        public States State
        {
            get => Model.State;
            set => Model.State = value;
        }


        /// <summary>
        /// Первый запуск?
        /// </summary>
        public bool IsFirstStart
        {
            get => Model.IsFirstStart;
            set => Model.IsFirstStart = value;
        }


        /// <summary>
        /// Загрузка длится долго?
        /// </summary>
        public bool IsProlonged
        {
            // Reads false when no view is attached, and the setter does nothing in that case.
            get => view?.IsProlonged is true;
            set
            {
                if (view != null) { view.IsProlonged = value; }
            }
        }



        #region Event handlers

        /// <summary>
        /// Обработччик события повтора операции
        /// </summary>
        private void OnRepair(object sender, ExecutedRoutedEventArgs e)
        {
            // When both flags are set, the update is repeated rather than the download.
            if (View != null)
            {
                // Повторяет обновление, если оно уже запускалось
                if (wasUpdatedAttempt)
                {
                    Update();
                }
                else
                {
                    Download();
                }
            }
        }


        private void OnStateChanged(object sender, States e) => Process();


        /// <summary>
        /// A change of the prolonged flag rechecks only the in-progress states, not the whole state
        /// machine.
        /// </summary>
        private void OnIsProlongedChanged(object? sender, bool e) => Processing();



        private void Process()
        {
            // States without a case here, such as ErrorCorrupted and WaitForClick, pass through
            // the switch with no action.
            switch (State)
            {
                case States.None:
                case States.Created:
                case States.Determined:
                case States.Checking:
                {
                    Load();
                    break;
                }
                case States.Actual:
                {
                    // Publishes the storage's configurations on the view, which raises
                    // ModelChanged if they differ from the current ones.
                    View.Model = Background.Configurations.Storage.Model;

                    // Trace: the first Actual after loading has no attempt yet, so Update runs; if
                    // Actual is reached again after Update or Download has set its flag, Share
                    // runs instead.
                    if (wasDownloadAttempt || wasUpdatedAttempt)
                    {
                        Share();
                    }
                    else
                    {
                        Update();
                    }

                    break;
                }
                case States.Loaded:
                {
                    Loaded();
                    break;
                }
                case States.Updating:
                case States.Sharing:
                case States.Downloading:
                {
                    Processing();
                    break;
                }
                case States.Corrupted:
                {
                    // The first Corrupted state starts a download, and a Corrupted state after any
                    // download attempt goes to Corrupted, which reports an error instead of
                    // downloading again.
                    if (wasDownloadAttempt)
                    {
                        Corrupted();
                    }
                    else
                    {
                        Download();
                    }

                    break;
                }
                case States.ErrorDownload:
                {
                    // Each error state passes its own message key to Error.
                    Error("Config.Download");
                    break;
                }
                case States.ErrorUpdate:
                {
                    Error("Config.Update");
                    break;
                }
                case States.ErrorShared:
                {
                    Error("Config.Shared");
                    break;
                }
                case States.Download:
                {
                    Download();
                    break;
                }
                case States.Done:
                {
                    Done();
                    break;
                }
                case States.InternetError:
                {
                    // Keeps the status screen with its TryAgain button.
                    IsProlonged = true;
                    break;
                }
            }
        }


        /// <summary>
        /// Загружает конфиг с диска
        /// </summary>
        private void Load()
        {
            // Делает возможный показ сообщений об ошибках
            Context.View.MainWindow.Context = View;
            Background.Configurations.Storage.Load(Model);
        }


        /// <summary>
        /// Скачивает конфиг с репозитория
        /// </summary>
        private void Download()
        {
            // The flag is set before the storage call, so if the state turns Corrupted during that
            // call, Process already treats it as a repeated attempt.
            wasDownloadAttempt = true;
            Background.Configurations.Storage.Download(Model, DownloadProgress);
        }


        /// <summary>
        /// Обновляет конфиг с репозитория
        /// </summary>
        private void Update()
        {
            // Unlike Download, Update also passes the configurations model held by the application
            // context.
            wasUpdatedAttempt = true;
            Background.Configurations.Storage.Update(Context.View.Configurations.Model, Model, DownloadProgress);
        }


        /// <summary>
        /// Запускает операцию Share хранилища конфигов
        /// </summary>
        private void Share()
        {
            Background.Configurations.Storage.Share(Model, DownloadProgress);
        }


        /// <summary>
        /// Обрабатывает состояния в процессе работы
        /// </summary>
        private void Processing()
        {
            switch (State)
            {
                case States.Downloading:
                case States.Updating:
                case States.Sharing:
                {
                    // Отображает отложенный доступ к меню
                    if (IsProlonged)
                    {
                        // Only a prolonged operation switches the menu to its Downloading state;
                        // Done later sets it back to Normal.
                        Context.View.MainWindow.Menu.ViewModel.State = Menu.ViewModel.States.Downloading;
                    }

                    break;
                }
            }
        }


        /// <summary>
        /// Обрабатывает состояние <see cref="States.Loaded"/>>
        /// </summary>
        private void Loaded()
        {
            // Trace: with IsFirstStart true the next state is Download, so a first run fetches the
            // configuration from the repository; otherwise the state goes straight to Done.
            State = IsFirstStart ? States.Download : States.Done;
        }


        /// <summary>
        /// Отображает ошибку без перезапуска
        /// </summary>
        private void Error(string action)
        {
            // Sends the message key through the SendError command, then keeps the status screen
            // visible by setting IsProlonged.
            Talritra.CAT.Commands.SendError.Execute(action);
            IsProlonged = true;
        }


        /// <summary>
        /// Обрабатывает ошибку с перезапуском
        /// </summary>
        private void Corrupted()
        {
            // ErrorCorrupted has no case in Process, so this state halts the automatic flow before
            // the error is shown.
            State = States.ErrorCorrupted;
            Error("Config.Corrupted");
        }


        /// <summary>
        /// Обрабатывает состояние <see cref="States.Done"/>
        /// </summary>
        private void Done()
        {
            // Moves the menu out of any Downloading state set by Processing before navigating.
            Context.View.MainWindow.Menu.ViewModel.State = Menu.ViewModel.States.Normal;

            // Первый запуск?
            if (IsFirstStart)
            {
                // Автоматически определяем клиенты
                Brivavel.Commands.AutoDetectClientsCommand.Execute(null);

                // After client auto-detection, a required game-center login keeps the status
                // screen open in WaitForClick, which Process does not handle; the status view's
                // buttons set Done to continue.
                if (Talritra.GameCenter.Login.IsRequired())
                {
                    if (Talritra.GameCenter.Login.ErrorsOccurred)
                    {
                        Error("WGC.API.Login");
                    }
                    IsProlonged = true;
                    State = States.WaitForClick;
                }
                else
                {
                    Commands.SelectClientsItem.Execute(null);
                }
                
            }
            else
            {
                // A returning user lands on the modifications item when it can be selected,
                // otherwise on the clients item.
                if (Commands.SelectModificationsItem.CanExecute(null))
                {
                    Commands.SelectModificationsItem.Execute(null);
                }
                else
                {
                    Commands.SelectClientsItem.Execute(null);
                }
            }
        }

        #endregion
    }
}
