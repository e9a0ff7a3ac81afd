/*
 * Welcome window that fades in on load and can be dragged from anywhere. On Get Started it saves
 * the opt-out only when the checkbox is ticked, then closes.
 */
using System.Windows;
using Akuru.Services;
using System.Windows.Media.Animation;

namespace Akuru.Views;

public partial class WelcomeWindow : Window
{
    private readonly SettingsService _settings;

    public WelcomeWindow(SettingsService settings)
    {
        _settings = settings;
        InitializeComponent();

        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ((Storyboard)Resources["FadeIn"]).Begin();
    }

    private void OnGetStarted(object sender, RoutedEventArgs e)
    {
        // IsChecked is nullable, so comparing with true treats an indeterminate box as unchecked.
        if (DontShowAgainCheck.IsChecked == true && _settings != null)
        {
            _settings.Settings.ShowWelcomeOnStartup = false;
            _settings.Save();
        }
        Close();
    }

    protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        DragMove();
    }
}
