using Brivavel.Most.DarkFlat.Application.Status;
using Brivavel.Most.DarkFlat.Application.Handler;
using Brivavel.Most.Background;
using Resource = Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Application
{
	/// <summary>
	/// Фабрика для View и обработчиков
	/// </summary>
	public static class Factory
	{

		/// <summary>
		/// Создать View
		/// </summary>
		public static View View()
		{
			View view = new View();
			// Build gives the status view a model, which the State and StateChanged members of
			// View rely on.
			Status.Factory.Build(view.Status);

			return view;
		}

		/// <summary>
		/// Создать обработчики
		/// </summary>
		/// <param name="view">View</param>
		public static Handlers Handler(View view)
		{
			// The state processor is bound to the given view.
			return new Handlers()
			{
				StateProcessor = new Handler.StateProcessor()
				{
					View = view
				}
			};
		}
	}
}
