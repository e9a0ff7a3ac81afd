using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Akuru.ViewModels;
using Serilog;

namespace Akuru.Services;

/// <summary>
/// F9, registered on the main window's handle, toggles typing the same way as the tray's item.
/// </summary>
public class HotkeyService
{
    private const int HotkeyId = 0xA1;
    private const int WmHotkey = 0x0312;
    private const uint VkF9 = 0x78;

    private readonly MainViewModel _mainViewModel;
    private HwndSource? _source;

    public HotkeyService(MainViewModel mainViewModel)
    {
        _mainViewModel = mainViewModel;
    }

    public void Start()
    {
        var handle = new WindowInteropHelper(Application.Current.MainWindow).EnsureHandle();
        _source = HwndSource.FromHwnd(handle);
        _source.AddHook(WndProc);
        if (!RegisterHotKey(handle, HotkeyId, 0, VkF9))
            Log.Warning("F9 could not be registered (error {Code})", Marshal.GetLastWin32Error());
    }

    public void Stop()
    {
        if (_source == null) return;
        UnregisterHotKey(_source.Handle, HotkeyId);
        _source.RemoveHook(WndProc);
        _source = null;
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WmHotkey && wParam == HotkeyId)
        {
            _mainViewModel.ToggleTyping();
            handled = true;
        }
        return IntPtr.Zero;
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool RegisterHotKey(IntPtr window, int id, uint modifiers, uint vk);

    [DllImport("user32.dll")]
    private static extern bool UnregisterHotKey(IntPtr window, int id);
}
