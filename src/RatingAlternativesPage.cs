/*
 * Shows the current decision and the user's alternatives as a rating page. It collects one rating
 * per alternative from radio buttons and saves them as one ratings row before opening ValuesPage.
 * The constructor splits each incoming alternatives entry into display rows numbered 1 to 4 by
 * slot and binds the page to itself, while the decision text loads in the background. Radio button
 * events fill a dictionary keyed by slot number, and the Next handler turns that dictionary into
 * the four rating columns of the saved entry.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.Marshalling;
using System.Threading.Tasks;

namespace NoRegrets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingAlternativesPage : ContentPage
    {
        public IIUnknownCacheStrategy.TableInfo? tableInfo { get; set; }
        public object values { get; private set; }
        public object decisionEntry { get; private set; }
        public string decision { get; private set; }

        public List<AlternativesDisplay> AlternativesList { get; private set; }

        public async Task<List<Data.AlternativesEntry>> GetAlternativesAsync()
        {
            return await App.Database.GetAlternativesAsync();
        }

        /// <summary>
        /// Keyed by the slot number parsed from a radio button's GroupName. A later choice in the
        /// same group overwrites the earlier one, so each slot holds at most one rating.
        /// </summary>
        Dictionary<int, int> _selectedRatings = new Dictionary<int, int>(); // alternativeId -> ratingValue
        Dictionary<int, int> _selectedValue = new Dictionary<int, int>(); // alternativeId -> ratingValue

        public RatingAlternativesPage(List<Data.AlternativesEntry> alternatives)
        {
            InitializeComponent();
            // LoadDecision is async void and is not awaited, so the constructor continues while
            // the label is filled in later. Its exceptions are caught inside it.
            LoadDecision();

            if (alternatives == null || alternatives.Count == 0)
            {
                // On empty input the alert is not awaited, and the constructor returns before
                // AlternativesList or BindingContext is set, so AlternativesList stays null.
                DisplayAlert("Error", "No alternatives found to rate.", "OK");
                return;
            }

            // Create a structured list of alternatives with IDs
            AlternativesList = new List<AlternativesDisplay>();

            foreach (var alt in alternatives)
            {
                // Id is the column slot, not a database key, and empty slots are skipped. An entry
                // with only Alternative1 and Alternative3 yields rows with Ids 1 and 3, and with
                // several entries the same Ids repeat.
                if (!String.IsNullOrEmpty(alt.Alternative1)) AlternativesList.Add(new AlternativesDisplay { Id = 1, AlternativeText = alt.Alternative1 });
                if (!String.IsNullOrEmpty(alt.Alternative2)) AlternativesList.Add(new AlternativesDisplay { Id = 2, AlternativeText = alt.Alternative2 });
                if (!String.IsNullOrEmpty(alt.Alternative3)) AlternativesList.Add(new AlternativesDisplay { Id = 3, AlternativeText = alt.Alternative3 });
                if (!String.IsNullOrEmpty(alt.Alternative4)) AlternativesList.Add(new AlternativesDisplay { Id = 4, AlternativeText = alt.Alternative4 });
            }

            BindingContext = this; // Set Binding Context

            Console.WriteLine($"✅ Alternatives received: {alternatives.Count}");
        }

        private async void LoadDecision()
        {
            try
            {
                // If no decision row is returned, the null-conditional yields null and the label
                // is cleared rather than throwing.
                decision = (await App.Database.GetDecisionAsync())?.Decision;
                DecisionLabel.Text = decision;
            }
            catch (Exception)
            {
                DecisionLabel.Text = "Error loading decision.";
            }
        }

        private async void LoadAlternativesData()
        {

            // Fetches the alternatives from the database again. When any exist it only rebinds the
            // page to itself and does not rebuild AlternativesList.
            var alternatives = await GetAlternativesAsync();

            if (alternatives == null || alternatives.Count == 0)
            {
                await DisplayAlert("Error", "No gains found to rate.", "OK");
                return;
            }

            BindingContext = this;
        }

        // Capture user input
        private void OnRatingSelected(object sender, CheckedChangedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (radioButton != null && radioButton.IsChecked)
            {
                // Convert GroupName (string) to int for dictionary key
                if (int.TryParse(radioButton.GroupName, out int alternativeId))
                {
                    // Content is matched by its exact text, so any label outside the five known
                    // ones is stored as -1.
                    int rating = GetRatingFromLabel(radioButton.Content.ToString());

                    _selectedRatings[alternativeId] = rating;
                }
                else
                {
                    Console.WriteLine("❌ Error: Unable to parse alternativeId from GroupName.");
                }
            }
        }

        // Convert label to rating value
        private int GetRatingFromLabel(string label)
        {
            switch (label)
            {
                // Lower numbers mean better ratings: Excellent is 0 and Very Poor is 4.
                case "Excellent": return 0;
                case "Very Good": return 1;
                case "Good": return 2;
                case "Poor": return 3;
                case "Very Poor": return 4;
                default: return -1;
            }
        }

        // Save ratings
        private async void OnNextPageClicked(object sender, EventArgs e)
        {
            // Only the count is checked. Four entries pass even if one holds -1 from an unknown
            // label, and the keys are not checked to be 1 to 4. Fewer than four distinct rated
            // groups stops here.
            if (_selectedRatings == null || _selectedRatings.Count < 4)
            {
                await DisplayAlert("Error", "Please select a rating for each alternative.", "OK");
                return;
            }

            try
            {
                // Create RatingAlternativesEntry by assigning each rating to the correct column
                var ratingAlternativesEntry = new Data.RatingAlternativesEntry();

                foreach (var entry in _selectedRatings)
                {
                    int alternativeId = entry.Key; // Alternative ID (1 to 4)
                    int ratingValue = entry.Value; // Rating value (0 to 4)

                    // Keys outside 1 to 4 match no case and are dropped, so this loop sets no
                    // column for them.
                    switch (alternativeId)
                    {
                        case 1:
                            ratingAlternativesEntry.AlternativeRating1 = ratingValue;
                            break;
                        case 2:
                            ratingAlternativesEntry.AlternativeRating2 = ratingValue;
                            break;
                        case 3:
                            ratingAlternativesEntry.AlternativeRating3 = ratingValue;
                            break;
                        case 4:
                            ratingAlternativesEntry.AlternativeRating4 = ratingValue;
                            break;
                    }
                }

                await App.Database.SaveRatingAlternativesAsync(ratingAlternativesEntry); // Save to DB
                    // Navigation runs only after the save finishes. A failure in either step is
                    // shown in an alert.
                    await Navigation.PushAsync(new ValuesPage()); // Move to next page

            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Error saving ratings: {ex.Message}");
                await DisplayAlert("Error", "Something went wrong while saving ratings.", "OK");
            }
        }

        /// <summary>
        /// One row in the bound list. Id holds the slot number, 1 to 4, from which AlternativeText
        /// was taken.
        /// </summary>
        public class AlternativesDisplay
        {
            public int? Id { get; set; }
            public string AlternativeText { get; set; }
            public int? ratingValue { get; set; }
        }
    }
}
