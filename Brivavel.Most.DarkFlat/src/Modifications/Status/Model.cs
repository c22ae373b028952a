using System;

namespace Brivavel.Most.DarkFlat.Modifications.Status;

/// <summary>Предоставляет модель данных меню информации о состояниях модификаций.</summary>
public class Model : Brivavel.Most.Background.Modifications.Model
{
    /// <summary>Возвращает или задает данные действий с модификациями.</summary>
    public Brivavel.Most.Modification.Install.Model Metrics
    {
        get => this.metrics;
        set
        {
            // The event fires on every assignment, including the same value or null.
            this.metrics = value;
            this.MetricsChanged?.Invoke(this, value);
        }
    }
    /// <summary>Происходит после обновления данных действий модификаций.</summary>
    public event EventHandler<Brivavel.Most.Modification.Install.Model> MetricsChanged;
    /// <summary>Данные действий с модификациями.</summary>
    private Brivavel.Most.Modification.Install.Model metrics = new ();
}
