/*
 * Code-behind for a WPF user control that opens web addresses from two click sources, a mouse
 * click on an element bound to the description view model and a hyperlink's navigation request.
 * Both hand the address to Process.Start and log any failure as a CannotOpenUrl entry instead of
 * letting the exception escape the event handler.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Brivavel.Most.DarkFlat.Modifications.Item;
using Talritra;
using Exception = System.Exception;
using Process = System.Diagnostics.Process;

namespace Brivavel.Most.DarkFlat.Modifications.Description;

/// <summary>
/// Логика взаимодействия для View.xaml
/// </summary>
public partial class View : UserControl
{
    public View()
    {
        InitializeComponent();
    }

    private void OnUrlClick(object sender, MouseButtonEventArgs e)
    {
        // Nothing happens unless the sender is a FrameworkElement whose DataContext is a ViewModel
        // with a non-null Selected item reporting HasUrl.
        if ((sender as FrameworkElement)?.DataContext is ViewModel { Selected: { HasUrl: true } selected })
        {
            try
            {
                Process.Start(selected.Url);
            }
            catch (Exception exception)
            {
                Logger.Log(new CannotOpenUrl(selected.Url, exception));
            }
        }
    }

    private void OnHyperlinkClick(object sender, RequestNavigateEventArgs e)
    {
        try
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marked handled only after the process starts, so on failure the event stays
            // unhandled.
            e.Handled = true;
        }
        catch (Exception exception)
        {
            Logger.Log(new CannotOpenUrl(e.Uri.AbsoluteUri, exception));
        }
    }
}
