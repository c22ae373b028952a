using System;

namespace Brivavel.Most.DarkFlat.Application
{
	/// <summary>
	/// Обработчики View
	/// </summary>
	public class Handlers : IDisposable
	{
		/// <summary>
		/// Обработчик состояния 
		/// </summary>
		public Handler.StateProcessor StateProcessor;

		public void Dispose()
		{
			// The state processor is the only handler held here.
			this.StateProcessor.Dispose();
		}
	}
}
