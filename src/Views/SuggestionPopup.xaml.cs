/*
 * Suggestion list window. ShowSuggestions numbers the entries from 1, selects the first, moves the
 * window and shows it, or hides it when the list is empty. _selectedIndex mirrors the list's
 * selection and is what SelectNext, SelectPrevious and GetSelectedText use. A click raises
 * SuggestionSelected with the item text and then hides the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace Akuru.Views;

public class SuggestionItem
{
    public int DisplayNumber { get; set; }
    public string Text { get; set; } = string.Empty;
}

public partial class SuggestionPopup : Window
{
    /// <summary>
    /// -1 means nothing is selected; Hide and empty lists reset it to this value.
    /// </summary>
    private int _selectedIndex = -1;

    public event Action<string>? SuggestionSelected;
    public SuggestionPopup()
    {
        InitializeComponent();
    }

    public void ShowSuggestions(double x, double y, List<string> suggestions)
    {
        var items = new List<SuggestionItem>();
        for (int i = 0; i < suggestions.Count; i++)
            items.Add(new SuggestionItem { DisplayNumber = i + 1, Text = suggestions[i] });
        SuggestionList.ItemsSource = items;
        _selectedIndex = suggestions.Count > 0 ? 0 : -1;
        SuggestionList.SelectedIndex = _selectedIndex;
        Left = x;
        Top = y;

        if (suggestions.Count > 0)
        {
            if (!IsVisible) Show();
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        _selectedIndex = -1;
        SuggestionList.SelectedIndex = -1;
        base.Hide();
    }

    public void SelectNext()
    {
        var count = SuggestionList.Items.Count;
        if (count == 0) return;
        // Wraps around: with 3 items, index 2 goes to 0, and from -1 the first step lands on 0.
        _selectedIndex = (_selectedIndex + 1) % count;
        SuggestionList.SelectedIndex = _selectedIndex;
        SuggestionList.ScrollIntoView(SuggestionList.SelectedItem);
    }

    public void SelectPrevious()
    {
        var count = SuggestionList.Items.Count;
        if (count == 0) return;
        // Adding count keeps the operand non-negative: with 3 items, 0 goes to (0 - 1 + 3) % 3 =
        // 2.
        _selectedIndex = (_selectedIndex - 1 + count) % count;
        SuggestionList.SelectedIndex = _selectedIndex;
        SuggestionList.ScrollIntoView(SuggestionList.SelectedItem);
    }

    public string? GetSelectedText()
    {
        if (_selectedIndex >= 0 && _selectedIndex < SuggestionList.Items.Count)
            return (SuggestionList.Items[_selectedIndex] as SuggestionItem)?.Text;
        return null;
    }

    /// <summary>
    /// The index is zero-based while DisplayNumber starts at 1, so shown number n maps to index n -
    /// 1.
    /// </summary>
    public string? GetTextAt(int index)
    {
        if (index >= 0 && index < SuggestionList.Items.Count)
            return (SuggestionList.Items[index] as SuggestionItem)?.Text;
        return null;
    }

    private void SuggestionItem_Click(object sender, MouseButtonEventArgs e)
    {
        if (sender is FrameworkElement el && el.Tag is SuggestionItem item)
        {
            SuggestionSelected?.Invoke(item.Text);
            Hide();
        }
    }
}
