using Brivavel.Most.Background;
using Brivavel.Most.DarkFlat.Properties;
using Talritra;
using Talritra.Control.Converters;
using System;

namespace Brivavel.Most.DarkFlat.Application.Status
{

	/// <summary>
	/// Фабрика для модели, представления и представления модели
	/// - модели состояния лаунчера и дополнительной информации о весе обновлений
	/// - представления модели и дополнительной информации о весе обновлений
	/// - модели состояния обновления 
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
		/// Создать представление
		/// </summary>
		/// <param name="model">Модель</param>
		/// <param name="downloadProgress">Модель обновления</param>
		public static ViewModel ViewModel(Model model, Background.Model downloadProgress)
		{
			return new ViewModel(model, downloadProgress);
		}

		/// <summary>
		/// построение представления
		/// </summary>
		public static View Build(Status.View view)
		{
			if (view != null && view.Model == null)
			{
				view.Model = Model();
			}

			return view;
		}

		public static class Image
		{
			private static string path;
			public static string Path
			{
				get
				{
					// The picture is chosen once per process and cached in a static field.
					if (string.IsNullOrEmpty(path))
					{
						// Next(1, 6) returns an integer from 1 to 5, inclusive.
						path = string.Format(Properties.Resources.WelcomeUri, new Random().Next(1, 6));

						Logger.Log("[Welcome]: " + path);
					}

					return path;
				}
			}
		}
	}
}
