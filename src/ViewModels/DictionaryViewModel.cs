/*
 * Lists the dictionary's entries for binding and deletes the selected entry through DeleteCommand.
 * Delete removes the entry from the service and from the list, then clears the selection.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Akuru.Models;
using Akuru.Services;

namespace Akuru.ViewModels;

public class DictionaryViewModel : BaseViewModel
{
    private readonly DictionaryService _dictionary;
    private DictionaryEntry? _selectedEntry;

    /// <summary>
    /// The licence service is taken as DictionaryWindow passes it; nothing here depends on it.
    /// </summary>
    public DictionaryViewModel(DictionaryService dictionary, LicenseService license)
    {
        _dictionary = dictionary;
        // The collection is filled from a copy of the entries at construction, so entries the
        // service gains later do not show here until a new view model is made.
        Entries = new ObservableCollection<DictionaryEntry>(dictionary.Entries);
        DeleteCommand = new RelayCommand(_ => Delete());
    }

    public ObservableCollection<DictionaryEntry> Entries { get; }

    public DictionaryEntry? SelectedEntry
    {
        get => _selectedEntry;
        set => SetField(ref _selectedEntry, value);
    }

    public ICommand DeleteCommand { get; }

    private void Delete()
    {
        // With nothing selected the command does nothing.
        if (SelectedEntry is not { } entry) return;
        // The service is told first, which also rewrites the dictionary file as ViewModelTests
        // checks. Then the bound list is updated to match.
        _dictionary.Remove(entry);
        Entries.Remove(entry);
        // Clearing the selection means a second Delete does nothing instead of removing the same
        // entry again.
        SelectedEntry = null;
    }
}
