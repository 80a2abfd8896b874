/*
 * Checks that the four gain fields are filled, saves them as one record through the shared app
 * database, and then opens the losses page; missing text or a failed save shows an alert instead.
 */
using System;
using Microsoft.Maui.Controls;
namespace NoRegrets;

public partial class GainsPage : ContentPage
{
    public GainsPage()
    {
        InitializeComponent();
    }

    private async void OnNavigateToLossesPageClicked(object sender, EventArgs e)
    {
        // Validate that all entries have text
        if (string.IsNullOrWhiteSpace(GainEntry1?.Text) ||
            string.IsNullOrWhiteSpace(GainEntry2?.Text) ||
            string.IsNullOrWhiteSpace(GainEntry3?.Text) ||
            string.IsNullOrWhiteSpace(GainEntry4?.Text))
        {
            await DisplayAlert("Missing Information", "Please fill in all four fields.", "OK");
            // Stops before the record is built, so nothing is saved while a field is blank or
            // whitespace.
            return;
        }

        var entry = new GainsEntry
        {
            Gain1 = GainEntry1.Text,
            Gain2 = GainEntry2.Text,
            Gain3 = GainEntry3.Text,
            Gain4 = GainEntry4.Text
        };
        try
        {
            await App.Database.SaveGainsAsync(entry);
            // Runs only after the awaited save finishes, so a save that throws skips navigation.
            await Navigation.PushAsync(new LossesPage());
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error saving gains: " + ex.Message);
            await DisplayAlert("Error", "Something went wrong saving the gains.", "OK");
        }
    }
}
