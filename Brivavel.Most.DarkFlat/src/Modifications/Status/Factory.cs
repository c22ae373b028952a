using Talritra.Factory;

namespace Brivavel.Most.DarkFlat.Modifications.Status;

/// <summary>Предоставляет фабрику по созданию меню информации о состояниях модификаций.</summary>
public static class Factory
{
    /// <summary>Создает модель данных меню информации о состояниях модификаций.</summary>
    /// <returns>Модель данных меню информации о состояниях модификаций.</returns>
    public static Model Model() => new ();

    /// <summary>
    /// Создает модель представления меню информации о состояниях модификаций.
    /// </summary>
    /// <param name="model">Модель данных.</param>
    /// <param name="downloadProgress">Данные скачивания архива.</param>
    /// <returns>Модель представления меню информации о состояниях модификаций.</returns>
    public static ViewModel ViewModel(Model model, Brivavel.Most.Background.Model downloadProgress) => new (model, downloadProgress);

    /// <summary>Перестраивает меню информации о состояниях модификаций.</summary>
    /// <param name="view">Выходное меню информации о состояниях модификаций.</param>
    /// <returns>Перестроенное меню информации о состояниях модификаций.</returns>
    public static View Build(View view)
    {
        // A null view is returned as is; an existing model is kept, and only a missing one is
        // created.
        if (view != null && 
            view.Model == null)
        {
            view.Model = Model();
        }

        return view;
    }
}
