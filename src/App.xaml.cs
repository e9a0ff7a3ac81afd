/*
 * Boots the tray application: sets up daily rolling file logging under the user's roaming
 * application-data folder, builds the dependency-injection container, publishes it through the
 * static Services property, then resolves and starts the long-lived services in a fixed order. The
 * hidden main window, tray icon, hotkey listener, suggestion popup and keyboard hook are brought
 * up inside one try block, so a failure at any of those steps is logged, reported and ends the
 * process with exit code 1. OnExit reverses this: it stops the hook and hotkey, disposes the tray
 * icon and container, and flushes the log last.
 */
using System;
using System.IO;
using Akuru.Services;
using Akuru.Views;
using Akuru.ViewModels;
using Akuru.Models;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Events;
using System.Windows;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Akuru;

public partial class App : Application
{
    private ServiceProvider? _serviceProvider;

    /// <summary>
    /// Global service locator for dependency injection.
    /// </summary>
    public static IServiceProvider Services { get; private set; } = null!;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var logDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Akuru");
        // CreateDirectory does nothing when the folder already exists, so the file sink always has
        // a directory to write into.
        Directory.CreateDirectory(logDir);

        // Files roll daily from the base name log-.txt, at most seven are kept, and each is capped
        // at 1L << 30 = 1,073,741,824 bytes.
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .WriteTo.File(
                Path.Combine(logDir, "log-.txt"),
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 7,
                fileSizeLimitBytes: 1L << 30,   // 1 GB
                outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}",
                shared: false)
            .CreateLogger();

        Log.Information("═══════════════════════════════════════");
        Log.Information("Akuru v1.0 starting up");

        var services = new ServiceCollection();
        ConfigureServices(services);
        _serviceProvider = services.BuildServiceProvider();
        // Services is null! until this line, so ServiceLocator works only from here on, which is
        // before any window is constructed.
        Services = _serviceProvider;

        // Registered before the first window is created. Setting Handled keeps the dispatcher
        // running after the error is logged and shown, instead of letting it end the app.
        DispatcherUnhandledException += (_, ex) =>
        {
            Log.Fatal(ex.Exception, "Unhandled UI exception");
            MessageBox.Show(
                $"An unexpected error occurred:\n{ex.Exception.Message}",
                "Akuru — Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            ex.Handled = true;
        };

        try
        {
            // Calling Show and then Hide at once creates the window's native handle but leaves it
            // invisible, so the app is reachable only through the tray.
            var mainWindow = new MainWindow();
            mainWindow.Show();
            mainWindow.Hide();

            var vm = _serviceProvider.GetRequiredService<MainViewModel>();
            var trayService = _serviceProvider.GetRequiredService<TrayIconService>();
            trayService.Initialize(vm);

            var hotkeyService = _serviceProvider.GetRequiredService<HotkeyService>();
            hotkeyService.Start();

            // Resolved and discarded only to build the singleton popup now; later resolutions
            // return this same instance.
            _ = _serviceProvider.GetRequiredService<SuggestionPopup>();

            var keyboardHook = _serviceProvider.GetRequiredService<KeyboardHookService>();
            keyboardHook.Start();

            var settings = _serviceProvider.GetRequiredService<SettingsService>().Settings;
            // The hook is started either way but is switched on only when the saved setting says
            // so; a false setting leaves the hook's own IsEnabled value untouched.
            if (settings.IsEnabled)
                keyboardHook.IsEnabled = true;

            Log.Information("All services started. App is running in system tray.");

            trayService.ShowBalloon(
                "Akuru",
                "Running in system tray.\nPress F9 to start typing.",
                System.Windows.Forms.ToolTipIcon.Info);

            if (settings.ShowWelcomeOnStartup)
            {
                var settingsSvc = _serviceProvider.GetRequiredService<SettingsService>();
                var welcomeWin = new WelcomeWindow(settingsSvc);
                welcomeWin.Show();
            }

            // Notify user when dictionary files are downloaded from Akuru Online
            var dictService = _serviceProvider.GetRequiredService<DictionaryService>();
            // Example: added = 1 shows "1 new word" and added = 3 shows "3 new words"; zero or
            // negative counts show nothing.
            dictService.UpdateCompleted += added =>
            {
                if (added <= 0) return;
                trayService.ShowBalloon(
                    "Dictionary Updated",
                    $"{added} new word{(added == 1 ? "" : "s")} downloaded from Akuru Online.",
                    System.Windows.Forms.ToolTipIcon.Info);
            };

            // Fire notification check after a short delay (non-blocking)
            var notificationService = _serviceProvider.GetRequiredService<NotificationService>();
            // Runs on the thread pool and is not awaited, so OnStartup returns without waiting for
            // the check.
            _ = Task.Run(async () =>
            {
                await Task.Delay(3000); // Wait for app to fully start
                await notificationService.CheckForUpdatesAndNotificationsAsync();
            });
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Failed to start application");
            MessageBox.Show(
                $"Failed to start Akuru:\n\n{ex.Message}",
                "Startup Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            // Exit code 1 is passed to OnExit, which logs it and still runs the cleanup.
            Shutdown(1);
        }
    }

    /// <summary>
    /// Singletons are built once, on first resolution, and shared for the container's lifetime. The
    /// transient view models give a new instance on each request.
    /// </summary>
    private static void ConfigureServices(ServiceCollection services)
    {
        // Core services
        services.AddSingleton<SettingsService>();
        services.AddSingleton<DictionaryService>();
        services.AddSingleton<ConversionService>();
        services.AddSingleton<TextInjectionService>();
        services.AddSingleton<KeyboardHookService>();
        services.AddSingleton<HotkeyService>();
        services.AddSingleton<TrayIconService>();
        services.AddSingleton<WordFrequencyService>();
        services.AddSingleton<SuggestionService>();
        services.AddSingleton<LicenseService>();
        services.AddSingleton<SuggestionPopup>();
        services.AddSingleton<NotificationService>();

        // ViewModels
        services.AddSingleton<MainViewModel>();
        services.AddTransient<ActivationViewModel>();
        services.AddTransient<SettingsViewModel>();
        services.AddTransient<DictionaryViewModel>();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        Log.Information("Application shutting down (exit code {Code})", e.ApplicationExitCode);
        try
        {
            // Null-conditional calls skip any service that resolves to null. The hook and hotkey
            // are stopped before the tray icon and container are disposed.
            _serviceProvider?.GetService<KeyboardHookService>()?.Stop();
            _serviceProvider?.GetService<HotkeyService>()?.Stop();
            _serviceProvider?.GetService<TrayIconService>()?.Dispose();
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Error during shutdown cleanup");
        }

        // Disposing the provider also disposes the IDisposable singletons it created. The log is
        // flushed after that so the shutdown messages reach the file.
        _serviceProvider?.Dispose();
        Log.CloseAndFlush();
        base.OnExit(e);
    }
}
