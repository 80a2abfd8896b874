/*
 * Collects four alternatives typed on this page and refuses to continue until each one holds
 * non-blank text. It stores them together as one AlternativesEntry through the app-wide
 * App.Database, then pushes UrgencyPage. A failed save is logged and shown as an alert, and the
 * user stays on this page.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using NoRegrets.Data;
using System.Text.Json;

namespace NoRegrets;

public partial class AlternativesPage : ContentPage
{
    public AlternativesPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This handler is async void because it is an event handler, so its failures are caught inside
    /// it rather than by the caller.
    /// </summary>
    private async void OnNavigateToUrgencyPageClicked(object sender, EventArgs e)
    {
        // Check if all Entry fields are filled
        if (string.IsNullOrWhiteSpace(AlternativeEntry1?.Text) ||
            string.IsNullOrWhiteSpace(AlternativeEntry2?.Text) ||
            string.IsNullOrWhiteSpace(AlternativeEntry3?.Text) ||
            string.IsNullOrWhiteSpace(AlternativeEntry4?.Text))
        {
            await DisplayAlert("Missing Information", "Please fill in all four fields.", "OK");
            // Returning here means nothing is saved and no navigation happens when any field is
            // empty or only whitespace.
            return;
        }

        // Create an instance of AlternativesEntry with data from the Entry fields
        var alternativesEntry = new AlternativesEntry
        {
            Alternative1 = AlternativeEntry1.Text,
            Alternative2 = AlternativeEntry2.Text,
            Alternative3 = AlternativeEntry3.Text,
            Alternative4 = AlternativeEntry4.Text
        };

        // Navigation sits after the save inside the try, so UrgencyPage opens only once the save
        // has finished; a failure in PushAsync also reaches the catch and is reported as a save
        // error.
        try
        {
            // Save data to the database
            await App.Database.SaveEntryAsync(alternativesEntry);

            // Log the saved data
            Console.WriteLine($"✅ Saved Alternatives: {alternativesEntry.Alternative1}, {alternativesEntry.Alternative2}, {alternativesEntry.Alternative3}, {alternativesEntry.Alternative4}");

            // Navigate to the next page (UrgencyPage)
            await Navigation.PushAsync(new UrgencyPage());
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error saving alternatives: " + ex.Message);
            await DisplayAlert("Error", "Something went wrong saving the alternatives.", "OK");
        }
    }
}
