/*
 * Drives the license activation dialog. It offers three sign-in paths: email and password
 * activation, trial creation, and browser-based Google sign-in. Each path sets IsLoading and
 * awaits a LicenseService call. On success it starts the dictionary download, shows a success
 * popup, waits 2.5 seconds and raises RequestClose. Failures and exceptions land in StatusMessage
 * and an error popup. IsLoading disables the three sign-in commands while any one runs, but Skip
 * stays available.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Akuru.Services;
using Akuru.Views;

namespace Akuru.ViewModels;

public class ActivationViewModel : BaseViewModel
{
    private readonly LicenseService _licenseService;
    private readonly DictionaryService _dictService;
    private bool _isLoading;
    private bool _isSuccess;
    private string _email = string.Empty;
    private string _password = string.Empty;
    private string _statusMessage = string.Empty;

    public ActivationViewModel(LicenseService licenseService, DictionaryService dictService)
    {
        _licenseService = licenseService;
        _dictService = dictService;
        // The CanExecute predicate reads IsLoading, so a running flow blocks starting a second
        // one. SkipCommand has no predicate and is always enabled.
        ActivateCommand = new RelayCommand(async _ => await ActivateAsync(), _ => !IsLoading);
        StartTrialCommand = new RelayCommand(async _ => await StartTrialAsync(), _ => !IsLoading);
        GoogleSignInCommand = new RelayCommand(async _ => await GoogleSignInAsync(), _ => !IsLoading);
        SkipCommand = new RelayCommand(_ => RequestClose?.Invoke());
    }

    public string Email
    {
        get => _email;
        set => SetField(ref _email, value);
    }

    public string Password
    {
        get => _password;
        set => SetField(ref _password, value);
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set => SetField(ref _statusMessage, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        // Requery is forced only when the value actually changed, so bound buttons enable and
        // disable at once instead of waiting for the next input event.
        set { if (SetField(ref _isLoading, value)) System.Windows.Input.CommandManager.InvalidateRequerySuggested(); }
    }

    public bool IsSuccess
    {
        get => _isSuccess;
        set => SetField(ref _isSuccess, value);
    }

    public ICommand ActivateCommand { get; }
    public ICommand StartTrialCommand { get; }
    public ICommand GoogleSignInCommand { get; }
    public ICommand SkipCommand { get; }

    public event Action? RequestClose;

    public async Task ActivateAsync()
    {
        if (string.IsNullOrWhiteSpace(Email))
        {
            StatusMessage = "Enter your email address.";
            return;
        }

        if (string.IsNullOrWhiteSpace(Password))
        {
            StatusMessage = "Enter your password.";
            return;
        }

        // Validation returns before this point, so the busy flag and commands stay untouched when
        // a field is empty.
        IsLoading = true;
        StatusMessage = "Activating...";

        try
        {
            // Only the email is trimmed; the password is sent exactly as typed.
            var result = await _licenseService.ActivateAsync(Email.Trim(), Password);
            IsSuccess = result.Success;
            if (result.Success)
            {
                _dictService.TryDownloadOnActivation();
                var msg = FormatSuccessMessage();
                PopupWindow.Show("Activation Successful", msg, PopupIcon.Success);
                StatusMessage = msg;
                // IsLoading stays true through this pause because finally runs only after it, so
                // the sign-in buttons stay disabled until RequestClose is raised.
                await Task.Delay(2500);
                RequestClose?.Invoke();
            }
            else
            {
                StatusMessage = result.Message;
                PopupWindow.Show("Activation Failed", result.Message, PopupIcon.Error);
            }
        }
        catch (Exception ex)
        {
            // An exception from the service ends here instead of escaping the async command
            // lambda, and finally still clears IsLoading.
            StatusMessage = $"Error: {ex.Message}";
            PopupWindow.Show("Activation Failed", ex.Message, PopupIcon.Error);
        }
        finally
        {
            IsLoading = false;
        }
    }

    public async Task StartTrialAsync()
    {
        if (string.IsNullOrWhiteSpace(Email))
        {
            StatusMessage = "Enter your email address.";
            return;
        }

        if (string.IsNullOrWhiteSpace(Password))
        {
            StatusMessage = "Enter a password (min 6 characters).";
            return;
        }

        IsLoading = true;
        StatusMessage = "Creating trial account...";

        try
        {
            // Trial creation reuses the same success and failure handling as activation, including
            // the same popup titles.
            var result = await _licenseService.StartTrialAsync(Email.Trim(), Password);
            IsSuccess = result.Success;
            if (result.Success)
            {
                _dictService.TryDownloadOnActivation();
                var msg = FormatSuccessMessage();
                PopupWindow.Show("Activation Successful", msg, PopupIcon.Success);
                StatusMessage = msg;
                await Task.Delay(2500);
                RequestClose?.Invoke();
            }
            else
            {
                StatusMessage = result.Message;
                PopupWindow.Show("Activation Failed", result.Message, PopupIcon.Error);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = $"Error: {ex.Message}";
            PopupWindow.Show("Activation Failed", ex.Message, PopupIcon.Error);
        }
        finally
        {
            IsLoading = false;
        }
    }

    public async Task GoogleSignInAsync()
    {
        IsLoading = true;
        StatusMessage = "Opening browser for Google sign-in...";

        try
        {
            // The using declaration disposes the local callback server when the method exits on
            // any path, including the early return after a failed OAuth result.
            using var server = new LocalOAuthServer(18563);
            // This URL must use the same port the server was created with, because the browser is
            // sent back to it after sign-in.
            var callbackUrl = $"http://127.0.0.1:18563/callback";
            // A null machine id becomes an empty string because Uri.EscapeDataString throws on
            // null.
            var machineId = _licenseService.MachineId ?? "";
            var machineName = System.Uri.EscapeDataString(Environment.MachineName);
            var authUrl = $"https://licensing.example/app-oauth.php?start&callback={System.Uri.EscapeDataString(callbackUrl)}&machine_id={System.Uri.EscapeDataString(machineId)}&machine_name={machineName}";

            // Awaits the browser round trip. The result carries either an error or the token,
            // email, license type and expiry used below.
            var oauthResult = await server.StartAsync(authUrl);

            if (!oauthResult.Success)
            {
                StatusMessage = oauthResult.Error;
                IsSuccess = false;
                return;
            }

            StatusMessage = "Completing activation...";
            // The null-forgiving operators rely on a successful OAuth result having these fields
            // set.
            var result = await _licenseService.ActivateWithTokenAsync(
                oauthResult.Token!,
                oauthResult.Email!,
                oauthResult.LicenseType!,
                oauthResult.ExpiresAt);

            IsSuccess = result.Success;
            if (result.Success)
            {
                _dictService.TryDownloadOnActivation();
                var msg = FormatSuccessMessage();
                PopupWindow.Show("Activation Successful", msg, PopupIcon.Success);
                StatusMessage = msg;
                await Task.Delay(2500);
                RequestClose?.Invoke();
            }
            else
            {
                StatusMessage = result.Message;
                PopupWindow.Show("Activation Failed", result.Message, PopupIcon.Error);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = $"Error: {ex.Message}";
            PopupWindow.Show("Activation Failed", ex.Message, PopupIcon.Error);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Builds the success text from the license state LicenseService holds after the call, not from
    /// the result object. For example, type "yearly" with an expiry gives "License: Yearly Premium"
    /// and then an "Expires:" line in yyyy-MM-dd form. With no expiry that line is omitted, and an
    /// unknown type reads "Premium".
    /// </summary>
    private string FormatSuccessMessage()
    {
        var type = _licenseService.LicenseType switch
        {
            "trial" => "30-Day Trial",
            "yearly" => "Yearly Premium",
            "lifetime" => "Lifetime Premium",
            _ => "Premium"
        };

        var expires = _licenseService.ExpiresAt.HasValue
            ? _licenseService.ExpiresAt.Value.ToString("yyyy-MM-dd")
            : null;

        var lines = $"Thank you for activating Akuru!\n\nLicense: {type}";
        if (expires != null) lines += $"\nExpires: {expires}";
        lines += $"\nEmail: {_licenseService.Email}\n\nEnjoy unrestricted typing!";
        return lines;
    }
}
