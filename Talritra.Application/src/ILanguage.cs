using System;

namespace Talritra.Application
{
    /// <summary>
    /// The current language and its change events.
    /// </summary>
    public interface ILanguage
    {
        string Name { get; }
        event EventHandler<string> NameChanged;
        string DisplayName { get; }
        event EventHandler<string> DisplayNameChanged;
    }
}
