/*
 * Modal themed message box. The constructor fills the title, message and a colored icon glyph,
 * then adds OK or Yes/No buttons to ButtonPanel. Show blocks on ShowDialog and returns the stored
 * result. That result is true only when the accent button (OK or Yes) was clicked; No, the close
 * handler or any other way of closing leaves it false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Akuru.Views;

public partial class PopupWindow : Window
{
    private bool _result;

    public PopupWindow(string title, string message, PopupIcon icon, PopupButton buttons)
    {
        InitializeComponent();
        TitleText.Text = title;
        MessageText.Text = message;
        IconText.Text = IconChar(icon);
        IconText.Foreground = IconBrush(icon);
        BuildButtons(buttons);
    }

    private void BuildButtons(PopupButton buttons)
    {
        // Any value other than OK produces the Yes/No pair, so this branch is the fallback for
        // every other PopupButton.
        if (buttons == PopupButton.OK) { AddButton("OK", true).Margin = new Thickness(4,0,0,0); }
        else { AddButton("Yes", true).Margin = new Thickness(4,0,0,0); AddButton("No", false).Margin = new Thickness(4,0,0,0); }
    }

    private Button AddButton(string text, bool result)
    {
        // Theme brushes come from application resources. A missing key or a non-brush value falls
        // back to the fixed colors given here.
        var accent = Application.Current.Resources["AccentBrush"] as Brush ?? new SolidColorBrush(Color.FromRgb(79, 142, 247));
        var subtle = Application.Current.Resources["SubtleBrush"] as Brush ?? new SolidColorBrush(Color.FromRgb(122, 127, 154));
        var fg = Application.Current.Resources["FgBrush"] as Brush ?? new SolidColorBrush(Color.FromRgb(232, 234, 242));
        var btn = new Button
        {
            Content = text,
            Foreground = result ? Brushes.White : fg,
            Background = result ? accent : subtle,
            Cursor = Cursors.Hand,
            FontSize = 12,
            FontWeight = FontWeights.SemiBold,
            MinWidth = 72,
            Height = 30,
            Padding = new Thickness(14, 0, 14, 0),
            BorderThickness = new Thickness(0),
        };
        // Each button records its own result before closing, and Show reads that value back.
        btn.Click += (_, _) => { _result = result; Close(); };
        ButtonPanel.Children.Add(btn);
        return btn;
    }

    private void OnTitleMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Dragging starts only while the left button is held, since DragMove requires it.
        if (e.LeftButton == MouseButtonState.Pressed) DragMove();
    }

    private void OnClose(object sender, RoutedEventArgs e)
    {
        _result = false;
        Close();
    }

    /// <summary>
    /// Unknown enum values fall back to the info glyph here and to the blue brush in IconBrush.
    /// </summary>
    private static string IconChar(PopupIcon icon) => icon switch
    {
        PopupIcon.Info => "ℹ",
        PopupIcon.Success => "✓",
        PopupIcon.Warning => "⚠",
        PopupIcon.Error => "✕",
        PopupIcon.Question => "?",
        _ => "ℹ",
    };

    private static Brush IconBrush(PopupIcon icon) => icon switch
    {
        PopupIcon.Info => new SolidColorBrush(Color.FromRgb(79, 142, 247)),
        PopupIcon.Success => new SolidColorBrush(Color.FromRgb(76, 200, 122)),
        PopupIcon.Warning => new SolidColorBrush(Color.FromRgb(240, 160, 48)),
        PopupIcon.Error => new SolidColorBrush(Color.FromRgb(224, 82, 82)),
        PopupIcon.Question => new SolidColorBrush(Color.FromRgb(79, 142, 247)),
        _ => new SolidColorBrush(Color.FromRgb(79, 142, 247)),
    };

    public static bool Show(string title, string message, PopupIcon icon = PopupIcon.Info, PopupButton buttons = PopupButton.OK)
    {
        var win = new PopupWindow(title, message, icon, buttons);
        win.ShowDialog();
        // Read after ShowDialog returns, once the window has closed.
        return win._result;
    }
}
