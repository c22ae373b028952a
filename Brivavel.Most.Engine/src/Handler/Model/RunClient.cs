/*
 * Base handler for the play and install commands on Model's active client. Play starts the client
 * when none of its executables is running. If one is running, it restarts the client through the
 * subclass's RestartClient when arguments are given and otherwise switches to the running process.
 * Starting or switching shuts this application down, and IsClientAlreadyRunning then blocks later
 * Play commands. Install runs the same start path without shutting down when GameCenter is
 * installed, and otherwise opens a web page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Brivavel.Model;
using Brivavel.Most.Engine.Model;
using Talritra;
using Talritra.Application.Handler;
using Clients = Brivavel.Most.Engine.Model.Clients;
using Path = Talritra.Factory.Path;
using Client = Brivavel.Most.Engine.Model.Client;
using Process = System.Diagnostics.Process;
using Exception = System.Exception;

namespace Brivavel.Most.Engine.Handler.Model
{
    public abstract class RunClient : MessageBoxHandler
    {
        /// <summary>
        /// Set once a start that closes this application, or a switch, begins and never cleared
        /// here, so a second Play during shutdown does nothing.
        /// </summary>
        protected bool IsClientAlreadyRunning = false;

        public RunClient()
        {
            Bindings = new System.Collections.Generic.List<CommandBinding>
            {
                new CommandBinding(Commands.Play, OnRunClient),
                new CommandBinding(Commands.InstallClient, OnInstallClient),
            };
        }

        public override void Dispose()
        {
            Model = null;

            base.Dispose();
        }

        public Clients Model { get; set; }

        /// <summary>
        /// Read on each command, so a change of active client applies to the next Play.
        /// </summary>
        private Client Client => Model?.Active;

        private void OnRunClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command parameter is used as launch arguments; a parameter that is not a
                // string gives null.
                var arguments = e.Parameter as string;

                var client = Client;

                if ((IsClientAlreadyRunning == false) &&
                    (client is not null))
                {
                    // When IsRunning reports one of the client's executables as running, the
                    // process it returns is restarted or switched to.
                    if (Talritra.Process.IsRunning(client.Executables, out Process process))
                    {
                        if (!string.IsNullOrEmpty(arguments))
                        {
                            RestartClient(process, client, arguments);
                        }
                        else
                        {
                            SwitchToClient(process);
                        }
                    }
                    else
                    {
                        StartClient(client, arguments);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(new ApplicationException("RunClient failed", ex));
            }
        }

        private void OnInstallClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Talritra.GameCenter.Executable.IsInstalled)
                {
                    // shutdown is false here, so this application stays open and the running flag
                    // is not set.
                    StartClient(Client, null, false);
                }
                else
                {
                    Process.Start("https://games.example/ru/content/game/");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(new ApplicationException("Install client failed", ex));
            }
        }

        protected void StartClient(Client client, string arguments = null, bool shutdown = true)
        {
            try
            {
                // The |= keeps an earlier true and sets the flag only when shutdown is true. It is
                // set before the start, so it stays set even if no process is started.
                IsClientAlreadyRunning |= shutdown;

                string path;

                // The empty placeholder runs GameCenter itself. A client with a launcher uses the
                // GameCenter API path when its Platform is GameCenter in any case, and its
                // launcher path otherwise. Any other client runs its runner directly.
                if (client.IsEmpty)
                {
                    path = Talritra.GameCenter.Executable.FullPath;
                }
                else if (client.HasLauncher)
                {
                    path = client.Platform.Equals("GameCenter", StringComparison.InvariantCultureIgnoreCase) ?
                        client.Runner.GameCenterAPIPath :
                        client.LauncherPath;
                }
                else
                {
                    path = client.Runner.FullPath;
                }

                // With no path nothing starts, and the flag set above is left as it is.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                
                Logger.Log($"Run: {path}");

                // The working directory is the executable's own folder, so relative paths in the
                // started program resolve there.
                var process = new Process
                {
                    StartInfo = new ProcessStartInfo(path)
                    {
                        WorkingDirectory = System.IO.Path.GetDirectoryName(path),
                        Arguments = arguments
                    }
                };

                // Process.Start returns false when no new process is started, and this application
                // then stays open.
                if (process.Start() && shutdown)
                {
                    System.Windows.Application.Current?.Shutdown();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(new ApplicationException("StartClient failed", ex));
            }
        }

        protected abstract void RestartClient(Process process, Client client, string arguments);

        protected void SwitchToClient(Process process)
        {
            try
            {
                // Set before switching, so a failure in SwitchTo still blocks later Play commands.
                IsClientAlreadyRunning = true;

                Logger.Log($"Switch to '{process.ProcessName}'");

                Talritra.Process.SwitchTo(process);

                System.Windows.Application.Current?.Shutdown();
            }
            catch (Exception ex)
            {
                Logger.Log(new ApplicationException("SwitchToClient failed", ex));
            }
        }
    }
}
