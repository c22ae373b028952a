namespace Brivavel.Most.DarkFlat.Application.Status
{

	/// <summary>
	/// Модель состояния лаунчера
	/// </summary>
	public class Model : Brivavel.Most.Background.Application.Model
	{
		/// <summary>
		/// Adds nothing to the base model and serves as this view's own model type.
		/// </summary>
		public Model()
		{

		}
	}
}
