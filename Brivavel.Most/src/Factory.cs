using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace Brivavel.Most
{
    /// <summary>
    /// Builds what the program starts from: the command line, its assembly info and the main
    /// view's model from the saved state (and back).
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// The cache URL to use instead of the one the root manifest names.
        /// </summary>
        public const string WeblinkArgument = "/WEBLINK=";

        /// <summary>
        /// The version to prefer among the root manifest's configurations.
        /// </summary>
        public const string ReplayArgument = "/REPLAY=";

        /// <summary>
        /// Switches are matched ignoring case; other arguments are left to others.
        /// </summary>
        public static void Parse(string[] args, out string weblink, out string replay)
        {
            weblink = null;
            replay = null;

            foreach (string arg in args)
            {
                if (arg.StartsWith(WeblinkArgument, StringComparison.OrdinalIgnoreCase))
                {
                    weblink = arg.Substring(WeblinkArgument.Length);
                }
                else if (arg.StartsWith(ReplayArgument, StringComparison.OrdinalIgnoreCase))
                {
                    replay = arg.Substring(ReplayArgument.Length);
                }
            }
        }

        public static Talritra.Application.Model.AssemblyInfo AssemblyInfo()
        {
            return new Talritra.Application.Model.AssemblyInfo(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// A minimized window is saved as normal, so the next start shows it.
        /// </summary>
        public static Storage.Model Model(DarkFlat.Model model)
        {
            return new Storage.Model
            {
                MainWindow = new Storage.Window
                {
                    Left = model.MainWindow.Left,
                    Top = model.MainWindow.Top,
                    Width = model.MainWindow.Width,
                    Height = model.MainWindow.Height,
                    WindowState = (model.MainWindow.WindowState == WindowState.Minimized ? WindowState.Normal : model.MainWindow.WindowState).ToString(),
                    LastExitTime = model.MainWindow.LastExitTime
                },
                Clients = model.Clients,
                MediaPlayer = model.MediaPlayer
            };
        }

        /// <summary>
        /// Nothing saved yet gives a centred window, no clients and a new media player.
        /// </summary>
        public static DarkFlat.Model Model(Storage.Model model)
        {
            Talritra.Application.Model.Window window;
            if (model?.MainWindow == null)
            {
                window = new Talritra.Application.Model.Window();
            }
            else
            {
                Enum.TryParse(model.MainWindow.WindowState, out WindowState state);
                window = new Talritra.Application.Model.Window(new Rect(model.MainWindow.Left, model.MainWindow.Top, model.MainWindow.Width, model.MainWindow.Height), state)
                {
                    LastExitTime = model.MainWindow.LastExitTime
                };
            }

            return new DarkFlat.Model
            {
                MainWindow = window,
                Clients = model?.Clients ?? new List<Brivavel.Model.Raw.Client>(),
                MediaPlayer = model?.MediaPlayer ?? new Brivavel.Model.Raw.MediaPlayer()
            };
        }
    }
}
