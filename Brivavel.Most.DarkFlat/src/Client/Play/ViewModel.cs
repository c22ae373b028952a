/*
 * Supplies the Play panel's bindings. Only Status raises change notifications; the other
 * properties are read through from Model.
 */
using Brivavel.Most.Common.Enums.States;
using Brivavel.Most.Engine.Model;
using Talritra.Application.ViewModel;
using BaseClients = Brivavel.Model.Raw.Clients;

namespace Brivavel.Most.DarkFlat.Client.Play
{
	public class ViewModel : ViewModelBase
	{
		public Engine.Model.Client Model { get; set; }

		private ClientPlayStatus status;
		
		public ClientPlayStatus Status 
		{ 
			get => status;
			set => SetAndNotify(ref status, value);
		}
		
		/// <summary>
		/// Returns null when there is no model.
		/// </summary>
		public string Title
			=> Model?.Title;

		public string Version
			=> Model?.Version;

		/// <summary>
		/// Converts the expected release time for the client's realm to local time and formats it
		/// with the application culture's long date pattern; a null configuration or releases gives
		/// null.
		/// </summary>
		public string ExpectedDate
			=> Model?.Configuration?.Releases?.ExpectedDate(Model?.Realm).ToLocalTime().ToString(Talritra.Application.Language.Culture.DateTimeFormat.LongDatePattern, Talritra.Application.Language.Culture);

		/// <summary>
		/// Uses the same time as ExpectedDate but with the short time pattern.
		/// </summary>
		public string ExpectedTime
			=> Model?.Configuration?.Releases?.ExpectedDate(Model?.Realm).ToLocalTime().ToString(Talritra.Application.Language.Culture.DateTimeFormat.ShortTimePattern, Talritra.Application.Language.Culture);
	}
}
