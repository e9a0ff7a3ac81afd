/*
 * Drives the activation dialog. Each action handler disables all four buttons, shows a grey status
 * line and awaits an ActivationViewModel operation, then colours the status green on success or
 * red on failure. Buttons are re-enabled only after a failure, so a successful activation, trial
 * or sign-in leaves them locked until the view model raises RequestClose.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Akuru.ViewModels;

namespace Akuru.Views;

public partial class ActivationWindow : Window
{
    private readonly ActivationViewModel _vm;

    public ActivationWindow()
    {
        InitializeComponent();
        // ActivationViewModel is registered as transient, so each window gets its own instance and
        // state.
        _vm = ServiceLocator.GetRequiredService<ActivationViewModel>();
        DataContext = _vm;
        // The close request may arrive on another thread; Invoke moves Close onto the window's
        // dispatcher.
        _vm.RequestClose += () =>
        {
            if (Dispatcher.CheckAccess())
                Close();
            else
                Dispatcher.Invoke(Close);
        };
    }

    private async void OnActivate(object sender, RoutedEventArgs e)
    {
        SetButtonsEnabled(false);
        StatusText.Visibility = Visibility.Visible;
        StatusText.Text = "Activating...";
        StatusText.Foreground = System.Windows.Media.Brushes.Gray;
        // PasswordBox.Password cannot be data-bound, so it is copied into the view model just
        // before the call.
        _vm.Password = PasswordBox.Password;
        await _vm.ActivateAsync();

        if (_vm.IsSuccess)
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Green;
            StatusText.Text = _vm.StatusMessage;
        }
        else
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Red;
            StatusText.Text = _vm.StatusMessage;
            SetButtonsEnabled(true);
        }
    }

    private async void OnStartTrial(object sender, RoutedEventArgs e)
    {
        SetButtonsEnabled(false);
        StatusText.Visibility = Visibility.Visible;
        StatusText.Text = "Creating trial...";
        StatusText.Foreground = System.Windows.Media.Brushes.Gray;
        _vm.Password = PasswordBox.Password;
        await _vm.StartTrialAsync();

        if (_vm.IsSuccess)
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Green;
            StatusText.Text = _vm.StatusMessage;
        }
        else
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Red;
            StatusText.Text = _vm.StatusMessage;
            SetButtonsEnabled(true);
        }
    }

    private async void OnGoogleSignIn(object sender, RoutedEventArgs e)
    {
        SetButtonsEnabled(false);
        StatusText.Visibility = Visibility.Visible;
        StatusText.Text = "Opening browser...";
        StatusText.Foreground = System.Windows.Media.Brushes.Gray;
        // No password is copied here, unlike in the activate and trial handlers.
        await _vm.GoogleSignInAsync();

        if (_vm.IsSuccess)
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Green;
            StatusText.Text = _vm.StatusMessage;
        }
        else
        {
            StatusText.Foreground = System.Windows.Media.Brushes.Red;
            StatusText.Text = _vm.StatusMessage;
            SetButtonsEnabled(true);
        }
    }

    private void SetButtonsEnabled(bool enabled)
    {
        ActivateBtn.IsEnabled = enabled;
        TrialBtn.IsEnabled = enabled;
        GoogleBtn.IsEnabled = enabled;
        SkipBtn.IsEnabled = enabled;
    }

    /// <summary>
    /// Opens the link in the default browser and marks the navigation request as handled.
    /// </summary>
    private void OnPurchaseLink(object sender, RequestNavigateEventArgs e)
    {
        System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        e.Handled = true;
    }
}
