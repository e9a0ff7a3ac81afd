using System;
using System.Drawing;
using System.Windows.Forms;
using Akuru.ViewModels;

namespace Akuru.Services;

/// <summary>
/// The tray icon and its menu. The system's application icon stands in for the missing tray art.
/// </summary>
public class TrayIconService : IDisposable
{
    private NotifyIcon? _icon;

    public TrayIconService(NotificationService notifications)
    {
        notifications.NoticeReceived += (title, text) => ShowBalloon(title, text, ToolTipIcon.Info);
    }

    public void Initialize(MainViewModel vm)
    {
        var toggle = new ToolStripMenuItem("Sinhala typing (F9)", null, (_, _) => vm.ToggleTyping());
        var menu = new ContextMenuStrip();
        menu.Items.Add(toggle);
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add("Dictionary", null, (_, _) => vm.ShowDictionary());
        menu.Items.Add("Settings", null, (_, _) => vm.ShowSettings());
        menu.Items.Add("Activate", null, (_, _) => vm.ShowActivation());
        menu.Items.Add("About", null, (_, _) => vm.ShowAbout());
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add("Exit", null, (_, _) => vm.Exit());
        // Read when the menu opens, so the check follows F9 too.
        menu.Opening += (_, _) => toggle.Checked = vm.IsTypingEnabled;

        _icon = new NotifyIcon
        {
            Icon = SystemIcons.Application,
            Text = "Akuru",
            ContextMenuStrip = menu,
            Visible = true,
        };
    }

    /// <summary>
    /// May be called from any thread; the balloon is shown on the UI thread.
    /// </summary>
    public void ShowBalloon(string title, string text, ToolTipIcon icon)
    {
        System.Windows.Application.Current?.Dispatcher.BeginInvoke(() => _icon?.ShowBalloonTip(5000, title, text, icon));
    }

    public void Dispose()
    {
        if (_icon == null) return;
        _icon.Visible = false;
        _icon.Dispose();
        _icon = null;
    }
}
