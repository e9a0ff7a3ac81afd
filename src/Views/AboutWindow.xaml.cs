/*
 * Code-behind for the about dialog. It fades in once loaded, opens external social and donation
 * pages in the system's default handler, and can be dragged by pressing the left mouse button
 * anywhere on it that no child control handles.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Serilog;

namespace Akuru.Views;

public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The cast throws if the FadeIn resource is missing or is not a Storyboard.
        var fadeIn = (System.Windows.Media.Animation.Storyboard)Resources["FadeIn"];
        fadeIn.Begin();
    }

    private void OnClose(object sender, RoutedEventArgs e) => Close();

    private void OnOpenFacebook(object sender, RoutedEventArgs e)
    {
        OpenUrl("https://fb.me/ExamplePage");
    }

    private void OnOpenYouTube(object sender, RoutedEventArgs e)
    {
        OpenUrl("https://www.youtube.com/channel/UCexampleChannel0000000000");
    }

    private void OnOpenDonation(object sender, RoutedEventArgs e)
    {
        OpenUrl("https://buymeacoffee.com/exampledev");
    }

    private void OpenUrl(string url)
    {
        try
        {
            // UseShellExecute lets the shell choose the default handler for the URL; a failure is
            // logged and shown to the user rather than thrown.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to open URL: {Url}", url);
            PopupWindow.Show("Error", $"Could not open the link: {url}", PopupIcon.Error, PopupButton.OK);
        }
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // DragMove throws if the left button is no longer pressed, so that exception is ignored.
        try { DragMove(); } catch { }
    }
}
