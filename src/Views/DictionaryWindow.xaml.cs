/*
 * Hosts the dictionary editor with a view model built directly from the two singleton services,
 * and handles per-row delete buttons whose Tag holds the entry.
 */
using System.Windows;
using System.Windows.Controls;
using Akuru.Models;
using Akuru.Services;
using Akuru.ViewModels;

namespace Akuru.Views;

public partial class DictionaryWindow : Window
{
    public DictionaryWindow()
    {
        InitializeComponent();
        var dictionaryService = ServiceLocator.GetRequiredService<DictionaryService>();
        var licenseService = ServiceLocator.GetRequiredService<LicenseService>();
        DataContext = new DictionaryViewModel(dictionaryService, licenseService);
    }

    private void DeleteRow_Click(object sender, RoutedEventArgs e)
    {
        // Deletes only after the user confirms. The entry is set as SelectedEntry first because
        // DeleteCommand is executed with a null parameter.
        if (sender is Button { Tag: DictionaryEntry entry })
        {
            var confirmed = PopupWindow.Show(
                "Confirm Delete",
                $"Delete mapping \"{entry.Singlish}\" → \"{entry.Sinhala}\"?",
                PopupIcon.Warning,
                PopupButton.YesNo);

            if (confirmed)
            {
                var vm = (DictionaryViewModel)DataContext;
                vm.SelectedEntry = entry;
                vm.DeleteCommand.Execute(null);
            }
        }
    }
}
