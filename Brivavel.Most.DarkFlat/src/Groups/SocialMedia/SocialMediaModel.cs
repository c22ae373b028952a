using System.Diagnostics;
using System.Windows.Input;

using Brivavel.Most.DarkFlat.MainWindow.Infrastructure;

namespace Brivavel.Most.DarkFlat.Groups.SocialMedia;

/// <summary>
/// Модель для социальных сетей Most
/// </summary>
public class SocialMediaModel
{
    /// <summary>
    /// Подсказка
    /// </summary>
    public string? Hint
    {
        get
        {

            // Hints are read from resources on each access, so they follow the current language.
            switch (Type)
            {
                case SocialMediaType.Forum:
                    return Talritra.Resources.Message("Most.Application.SocialMedia.Forum");
                case SocialMediaType.Telegram:
                    return Talritra.Resources.Message("Most.Application.SocialMedia.Telegram");
            }

            // Unknown types have no hint and, by the URL lookup below, no link.
            return null;
        }
    }

    /// <summary>
    /// Тип социальной сети
    /// </summary>
    public SocialMediaType Type { get; }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="type">Тип</param>
    public SocialMediaModel(SocialMediaType type)
    {
        Type = type;
    }


    /// <summary>
    /// При клике переходит по ссылке
    /// </summary>
    public ICommand ActionCommand => new RelayCommand(OnMediaClick);

    /// <summary>
    /// Обработчик нажатия на кнопку перехода в социальную сеть Most
    /// </summary>
    private void OnMediaClick()
    {
        var url = GetUrlForSocialMediaType(Type);
        // Types without a URL make the click do nothing instead of starting a process with null.
        if (url is null) return;

        Process.Start(url);
    }

    /// <summary>
    /// Возвращает ссылку для указанного типа социальной сети
    /// </summary>
    private string? GetUrlForSocialMediaType(SocialMediaType type)
        => type switch
        {
            SocialMediaType.Forum    => "https://forum.example/topic/100000-",
            SocialMediaType.Telegram => "https://t.me/example_channel",
            _                        => null,
        };

}
