using System.Windows.Controls;

namespace Brivavel.Most.DarkFlat.Clients.Status
{

	/// <summary>
	/// Фабрика для модели, представления и представления модели
	/// модели состояния существования у клиентов модификаций
	/// </summary>
	public static class Factory
	{
		/// <summary>
		/// Создать модель
		/// </summary>
		public static Model Model()
		{
			return new Model();
		}

		/// <summary>
		/// Создать представление модели
		/// </summary>
		public static ViewModel ViewModel(Model model)
		{
			return new ViewModel() { Model = model };
		}

		/// <summary>
		/// построение представления
		/// </summary>
		public static View Build(View view)
		{
			// An existing model is kept. A null view is returned as null.
			if (view != null && view.Model == null)
			{
				view.Model = Model();
			}

			return view;
		}
	}
}
