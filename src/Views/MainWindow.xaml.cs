/*
 * Bare window shell; App shows it and hides it again at once during startup.
 */
using System.Windows;
using System.Windows.Interop;
using Akuru.Services;

namespace Akuru.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
