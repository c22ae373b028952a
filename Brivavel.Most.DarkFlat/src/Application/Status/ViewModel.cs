/*
 * Status view model that exposes the current and upgraded version strings of _currentApp and
 * re-announces NewVersion whenever the upgrade's VersionChanged event fires; the handler is
 * attached in the constructor and detached in Dispose.
 */
using System;
using Brivavel.Most.Background;
using Brivavel.Most.Background.Application;

namespace Brivavel.Most.DarkFlat.Application.Status
{

	/// <summary>
	/// Представление модели <see cref="View"/>
	/// </summary>
	public class ViewModel : Brivavel.Most.Background.Application.ViewModel
	{
		public ViewModel(Status.Model model, Brivavel.Most.Background.Model downloadProgress) : base(model, downloadProgress)
		{
			// Runs only after the base constructor has returned, because it dereferences
			// _currentApp.Upgrade.
			this.Subscribe();
		}

		public override void Dispose()
		{
			// Detaching first removes the upgrade object's reference to this instance before the
			// base class disposes.
			this.Unsubscribe();
			base.Dispose();
		}

		/// <summary>
		/// Текущая версия
		/// </summary>
		public new string CurrentVersion => this._currentApp.Executable.Version;

		/// <summary>
		/// Обновленная версия
		/// </summary>
		public new string NewVersion => this._currentApp.Upgrade.Version;

		private void OnUpgradeVersionChanged(object sender, string e)
		{
			this.OnPropertyChanged(nameof(this.NewVersion));
		}

		private void Subscribe()
		{
			this._currentApp.Upgrade.VersionChanged += this.OnUpgradeVersionChanged;
		}

		private void Unsubscribe()
		{
			this._currentApp.Upgrade.VersionChanged -= this.OnUpgradeVersionChanged;
		}
	}
}
