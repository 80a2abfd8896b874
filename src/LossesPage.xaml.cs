/*
 * Collects four loss texts, refuses to go on while any is blank, saves them as one LossesEntry
 * through App.Database, and only then pushes AlternativesPage.
 */
using System;
using Microsoft.Maui.Controls;
using NoRegrets.Data;
namespace NoRegrets;

public partial class LossesPage : ContentPage
{
    public LossesPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This is an async void event handler, so the catch below is what keeps a failed save or
    /// navigation from escaping it.
    /// </summary>
    private async void OnNavigateToAlternativesPageClicked(object sender, EventArgs e)
    {
        // Validate that all entries have text
        if (string.IsNullOrWhiteSpace(LossEntry1?.Text) ||
            string.IsNullOrWhiteSpace(LossEntry2?.Text) ||
            string.IsNullOrWhiteSpace(LossEntry3?.Text) ||
            string.IsNullOrWhiteSpace(LossEntry4?.Text))
        {
            await DisplayAlert("Missing Information", "Please fill in all four fields.", "OK");
            return;
        }

        var entry = new LossesEntry
        {
            Loss1 = LossEntry1.Text,
            Loss2 = LossEntry2.Text,
            Loss3 = LossEntry3.Text,
            Loss4 = LossEntry4.Text
        };
        try
        {
            await App.Database.SaveLossesAsync(entry);
            // The navigation runs only after the save succeeds. A failed save leaves the user on
            // this page with their text intact.
            await Navigation.PushAsync(new AlternativesPage());
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ Error saving losses: " + ex.Message);
            await DisplayAlert("Error", "Something went wrong saving the losses.", "OK");
        }
    }
}
