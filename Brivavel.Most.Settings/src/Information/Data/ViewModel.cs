namespace Brivavel.Most.Settings.Information.Data
{
    /// <summary>
    /// Data part of the information screen; its view shows nothing of it yet.
    /// </summary>
    public class ViewModel
    {
    }
}
