/*
 * Runs the decision screen: on save, it checks the typed text, stores it as a DecisionEntry
 * through App.Database, and opens the gains page only when a row was inserted; every other outcome
 * ends in an error alert.
 */
using System;
using Microsoft.Maui.Controls;
using NoRegrets.Data;

namespace NoRegrets
{
    public partial class DecisionPage : ContentPage
    {
        public DecisionPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// As an async void event handler, nothing awaits it, so the try/catch is the only place
        /// its errors are caught.
        /// </summary>
        private async void OnSaveDecisionClicked(object sender, EventArgs e)
        {
            try
            {
                string decisionText = DecisionEntry.Text;
                if (string.IsNullOrWhiteSpace(decisionText))
                {
                    await DisplayAlert("Error", "Please enter a decision.", "OK");
                    return;
                }

                var decision = new DecisionEntry { Decision = decisionText };
                Console.WriteLine($"ℹ️ Attempting to save decision: {decisionText}");

                // SaveDecisionAsync catches its own database errors and returns 0 for those as
                // well as for empty input.
                int rowsAffected = await App.Database.SaveDecisionAsync(decision);

                // A single inserted row returns 1, so any count above 0 means success.
                if (rowsAffected > 0)
                {
                    await Navigation.PushAsync(new GainsPage());
                }
                else
                {
                    Console.WriteLine("❌ Error: No rows were inserted into the database.");
                    await DisplayAlert("Error", "Failed to save decision to the database.", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Exception: {ex.Message}\n{ex.StackTrace}");
                await DisplayAlert("Error", $"Failed to save decision: {ex.Message}", "OK");
            }
        }
    }
}
