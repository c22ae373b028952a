/*
 * Code-behind for a user control whose two button click handlers each pass one fixed address to
 * Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Brivavel.Most.DarkFlat.SocialMedia;

public partial class View : UserControl
{
    /// <summary>
    /// Both addresses are compile-time constants, one per button handler below.
    /// </summary>
    private const string TelegramUrl = "https://t.me/example_channel";
    private const string ForumUrl = "https://forum.example/topic/100000-";

    public View()
    {
        InitializeComponent();
    }


    private void onTgButtonClick(object sender, RoutedEventArgs e)
    {
        Process.Start(TelegramUrl);
    }
    
    private void onFrmButtonClick(object sender, RoutedEventArgs e)
    {
        Process.Start(ForumUrl);
    }
}
