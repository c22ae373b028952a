using System.Windows.Controls;
using static Brivavel.Most.Background.Application.Model;

namespace Brivavel.Most.DarkFlat.Application
{
	/// <summary>
	/// Служебная область (поверх основной)
	/// </summary>
	public partial class View : UserControl
	{
		/// <summary>
		/// Обработчики View
		/// </summary>
		public Handlers Handler;


		public View()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Состояние лаунчера
		/// </summary>
		public States State
		{
			// These members forward to Status.Model, so Status.Model must be set first.
			get => this.Status.Model.State;
			set => this.Status.Model.State = value;
		}

		/// <summary>
		/// Событие о том, что состояние лаунчера было изменено
		/// </summary>
		public event System.EventHandler<States> StateChanged
		{
			// Subscribers attach directly to the current model. If Status.Model is replaced later,
			// they stay on the old one.
			add => this.Status.Model.StateChanged += value;
			remove => this.Status.Model.StateChanged -= value;
		}

		/// <summary>
		/// Процесс обновления затянулся
		/// </summary>
		public bool IsProlonged
		{
			// This forwards to the download progress of the status view.
			get => this.Status.IsProlonged;
			set => this.Status.IsProlonged = value;
		}
	}
}
