/*
 * Installs the selected modifications in the background and reports the result through a
 * Modifications.Model. Run stores the client, versions and status before it starts the worker.
 * OnWork clears the shared progress model, links the model's cancel flag to the worker and calls
 * Install. Install cleans the modifications folder, generates and executes install transactions
 * and applies the selection. OnCompleted records the corrupted modification and the final state.
 * After an error state, OnAfterWork reapplies the selection with the flag set to true and runs the
 * worker once more to restore the previous state.
 */
using Talritra;
using Talritra.Application;
using Talritra.Application.Background;
using Talritra.Application.Interfaces;
using static Talritra.AppLogger;
using static Talritra.Exception;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Engine.Factory.Model.Install;
using Brivavel.Most.Modification;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brivavel.Most.Configuration.Storage.Raw;
using System.Windows;
using Exception = System.Exception;

namespace Brivavel.Most.Background.Modifications
{
    public class Installer : Downloader
    {
        protected HashSet<string> ActualVersions;
        protected Client Client;
        protected Model Status;
        private bool _isReinstall;

        private IDialogService _dialogService =>
            ServiceLocator.GetService<IDialogService>();

        public Installer() :
            base( "Modifications.Installer" )
        {

        }

        public void Run( Client client, HashSet<string> actualVersions, Model status, Background.Model model )
        {
            _isReinstall = false;

            Client = client;
            ActualVersions = actualVersions;
            Status = status;

            Run( model );
        }

        private void OnIsCancelledChanged( object sender, bool isCancelled )
        {
            if( isCancelled ) Cancel();
        }

        protected override void OnWork( object sender, DoWorkEventArgs e )
        {
            Model.Clear();

            // Setting Model.IsCancelled from the UI cancels the worker through this handler, and
            // OnCompleted detaches it again.
            Model.IsCancelledChanged += OnIsCancelledChanged;

            Status.CorruptedModification = null;
            Status.State = Background.Modifications.Model.States.Download;

            using( new Buffered() )
            {
                e.Result = Install();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            Model.IsCancelledChanged -= OnIsCancelledChanged;

            // Set before State, so listeners reacting to the state change already see the name.
            Status.CorruptedModification = CorruptedModification( Model );
            Status.State = State( e );
        }

        protected override void OnAfterWork( object sender, RunWorkerCompletedEventArgs e )
        {
            Cancellation = null;

            if( !Status.IsErrorState() ) return;

            // _isReinstall keeps the restoring run from showing the dialog or starting yet another
            // run if it fails too.
            if (_isReinstall) return;

            if ( Status.State != Background.Modifications.Model.States.Cancelled )
            {
                var message = Resources.Message( "Talritra.Error.ErrorWhileUpdateModifications.Message" );
                var title = Resources.Message( "Talritra.Error.ErrorWhileUpdateModifications.Title" );
                _dialogService.Show( message, title, MessageBoxButton.OK, MessageBoxImage.Warning,
                    MessageBoxResult.None, MessageBoxResult.None, null);
            }

            Engine.Factory.Model.Modifications.Selected.Apply( Client, true );

            Logger.Log( $"Error updating mods: restoring previous state" );
            _isReinstall = true;
            // Restarts with the same Client, Status and Model. This override does not call the
            // base, so Model is still set when OnWork clears it.
            Run();
        }

        private bool Install()
        {
            var isInstalled = false;
            try
            {
                CleanUp();

                var transactions = Engine.Factory.Model.Install.Transactions.Generate( Client, Cancellation.Token );

                Execute( transactions );

                Apply();

                isInstalled = true;
            }
            catch( Exception e )
            {
                if ( e is AccessDenied )
                {
                    Model.Error = e;
                }
                else
                {
                    // Model.Path is the last path the progress model recorded during Execute.
                    Model.Error = new CannotInstall( Model.Path, e );
                }
                Logger.Log( Model.Error );

                // Restore removes that file from the cache and unlocks the cache. A failure there
                // is only logged, so the original error is the one kept.
                Restore();

                isInstalled = false;
            }

            return isInstalled;
        }

        private void CleanUp()
        {
            Engine.Storage.Modifications.CleanUpFolder( Client, true );
        }

        private void Restore()
        {
            try
            {
                Configuration.Storage.Raw.Storage.Cache.File.Remove( Model.Path );
                Configuration.Storage.Raw.Storage.Cache.Locker.Unlock();
            }
            catch( Exception e )
            {
                Logger.Log( new CannotRestore( Client?.Extensions?.PathResMods, e ) );
            }
        }

        private void Apply()
        {
            Engine.Factory.Model.Modifications.Selected.Apply( Client, false );
        }

        private Background.Modifications.Model.States State( RunWorkerCompletedEventArgs e )
        {
            // Access errors are checked first, so a denied file is reported even when the run was
            // also cancelled.
            if( Model.Error is AccessDenied )
            {
                return Background.Modifications.Model.States.ErrorAppAccess;
            }
            if( e.Cancelled || Model.IsCancelledByUser )
            {
                return Background.Modifications.Model.States.Cancelled;
            }
            if ( Model.IsInternetError )
            {
                return Background.Modifications.Model.States.Error;
            }
            if( !IsSuccess( e.Result ) )
            {
                return Background.Modifications.Model.States.ErrorBackupIntegrity;
            }
            return Background.Modifications.Model.States.Finished;
        }

        // Using model cause result contains corrupted modification only
        private string CorruptedModification( Background.Model model )
        {
            if ( model.Error is AccessDenied )
            {
                return ( model.Error as AccessDenied )?.Path;
            }
            // Model.Name holds the last ModificationName recorded during Execute. It is looked up
            // in the client configuration to get a localized name, and the result is null when
            // nothing matches.
            return Client?.Configuration?.Find( model.Name )?.LocalizedName;
        }
    }
}
