/*
 * Shows the gains of a decision for rating, collects one significance rating per gain from radio
 * buttons, and saves them before moving on to rating losses. The constructor flattens the passed
 * GainsEntry rows into GainsDisplay items numbered by slot 1 to 4 and binds the page to itself,
 * while LoadDecision fills the decision label from the database without being awaited. Checked
 * radio buttons write into _selectedRatings, keyed by the gain number parsed from their GroupName.
 * OnSaveRatings copies those ratings into a RatingGainsEntry, saves it, loads the losses and
 * pushes RatingLossesPage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Maui.Controls;
using SQLite;
using NoRegrets.Data;

namespace NoRegrets
{
    public partial class RatingGainsPage : ContentPage
    {
        // Class to represent each gain with its ID
        public class GainsDisplay
        {
            /// <summary>
            /// Slot number of the gain within its GainsEntry, from 1 for Gain1 to 4 for Gain4, not
            /// a database key. The same number keys _selectedRatings and picks the GainRating field
            /// on save.
            /// </summary>
            public int Id { get; set; }
            public string GainText { get; set; }
            public int ratingValue { get; set; }
        }

        /// <summary>
        /// Runs fire-and-forget from the constructor, so the label may still be empty when the page
        /// first appears. Any exception from the database call is caught here and shown as a label
        /// message, so it does not escape the async void method.
        /// </summary>
        private async void LoadDecision()
        {
            try
            {
                var decisionEntry = await App.Database.GetDecisionAsync();

                if (decisionEntry != null)
                    DecisionLabel.Text = decisionEntry.Decision;
                else
                    DecisionLabel.Text = "No decision found.";
            }

            catch (Exception)
            {
                DecisionLabel.Text = "Error loading decision.";
            }
        }

        // Property to hold the gains to be displayed in the UI
        public List<GainsDisplay> GainsList { get; set; }
        public int? rowsAffected { get; private set; }

        // Method to get gains from the database
        public async Task<List<GainsEntry>> GetGainsAsync()
        {
            return await App.Database.GetGainsAsync();
        }

        private void OnGainsSelected(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged also fires for the button being unchecked. Acting only on the checked
            // one stops that event from overwriting the new choice.
            if (sender is RadioButton radioButton && radioButton.IsChecked)
            {
                int selectedRating = GetRatingFromLabel(radioButton.Content.ToString());
                // A GroupName that is not a number is silently ignored here. The indexer below
                // replaces any earlier rating for the same gain, so choosing again still leaves
                // one entry per gain.
                if (int.TryParse(radioButton.GroupName, out int gainId))
                {
                    _selectedRatings[gainId] = selectedRating;
                }
            }
        }

        private Dictionary<int, int> _selectedRatings = new Dictionary<int, int>();
        private Dictionary<int, int> _selectedValue = new Dictionary<int, int>();

        public RatingGainsPage(List<GainsEntry> gains)
        {
            InitializeComponent();
            LoadDecision();

            // On null or empty input the alert is shown without awaiting. The constructor then
            // returns before GainsList is created or BindingContext is set.
            if (gains == null || gains.Count == 0)
            {
                DisplayAlert("Error", "No gains found to rate.", "OK");
                return;
            }

            // Initialize GainsList
            GainsList = new List<GainsDisplay>();
            rowsAffected = 0;

            // Each non-empty GainN field becomes one item. For example, a row with only Gain1 and
            // Gain3 set yields items with Ids 1 and 3. With more than one row, the same Ids repeat
            // across rows.
            foreach (var gainEntry in gains)
            {
                if (!string.IsNullOrEmpty(gainEntry.Gain1)) GainsList.Add(new GainsDisplay { Id = 1, GainText = gainEntry.Gain1 });
                if (!string.IsNullOrEmpty(gainEntry.Gain2)) GainsList.Add(new GainsDisplay { Id = 2, GainText = gainEntry.Gain2 });
                if (!string.IsNullOrEmpty(gainEntry.Gain3)) GainsList.Add(new GainsDisplay { Id = 3, GainText = gainEntry.Gain3 });
                if (!string.IsNullOrEmpty(gainEntry.Gain4)) GainsList.Add(new GainsDisplay { Id = 4, GainText = gainEntry.Gain4 });
            }

            // Setting the page as its own binding context lets bindings resolve GainsList and the
            // other properties on this page.
            BindingContext = this;

            // ✅ Debugging (Optional): Print loaded gains in Output window
            Console.WriteLine($"✅ Gains received: {gains.Count}");
        }
        
        /// <summary>
        /// Only checks that gains exist in the database. It does not refill GainsList and just
        /// rebinds the page to itself.
        /// </summary>
        private async void LoadGainsData()
        {
            var gainsList = await GetGainsAsync();

            if (gainsList == null || gainsList.Count == 0)
            {
                await DisplayAlert("Error", "No gains found to rate.", "OK");
                return;
            }

            BindingContext = this;
        }

        // Event handler for when a rating is selected
        private void OnRatingSelected(object sender, CheckedChangedEventArgs e)
        {
            // Records ratings by the same rule as OnGainsSelected, except that a non-numeric
            // GroupName is logged rather than ignored.
            if (sender is RadioButton radioButton && radioButton.IsChecked)
            {
                if (int.TryParse(radioButton.GroupName, out int gainId))
                {
                    int selectedRating = GetRatingFromLabel(radioButton.Content.ToString());

                    _selectedRatings[gainId] = selectedRating;
                }
                else
                {
                    Console.WriteLine("❌ Error: Unable to parse GainId from GroupName.");
                }
            }
        }

        // Method to map the selected rating label to an integer
        private int GetRatingFromLabel(string label)
        {
            // Labels must match exactly, including case and spacing. For example, "Significant"
            // gives 2, while "significant" falls to the default.
            switch (label)
            {
                case "Insignificant": return 0;
                case "Somewhat Significant": return 1;
                case "Significant": return 2;
                case "Highly Significant": return 3;
                case "Very Highly Significant": return 4;
                // The -1 is stored in _selectedRatings like any other value and counts toward the
                // four ratings checked on save.
                default: return -1; // Invalid rating
            }
        }

        /// <summary>
        /// Saving needs four distinct gain numbers in _selectedRatings. Choosing a different rating
        /// for a gain that is already rated does not raise the count.
        /// </summary>
        private async void OnSaveRatings(object sender, EventArgs e)
        {
            // Ensure all gains are rated before saving
            if (_selectedRatings == null || _selectedRatings.Count < 4)
            {
                Console.WriteLine("❌ Not all ratings are selected.");
                await DisplayAlert("Error", "Please select a rating for each gain.", "OK");
                return;
            }

            try
            {
                // Prepare the RatingGainsEntry
                var ratingGainsEntry = new RatingGainsEntry();

                foreach (var rating in _selectedRatings)
                {
                    int gainId = rating.Key;
                    int ratingValue = rating.Value;

                    // Keys 1 to 4 set the matching GainRating field. Any other key is logged and
                    // skipped, and any unrated field keeps its default value.
                    switch (gainId)
                    {
                        case 1:
                            ratingGainsEntry.GainRating1 = ratingValue;
                            break;
                        case 2:
                            ratingGainsEntry.GainRating2 = ratingValue;
                            break;
                        case 3:
                            ratingGainsEntry.GainRating3 = ratingValue;
                            break;
                        case 4:
                            ratingGainsEntry.GainRating4 = ratingValue;
                            break;
                        default:
                            Console.WriteLine("❌ Invalid Gain ID.");
                            break;
                    }
                }

                // The ratings are saved before the losses are read. If no losses are found below,
                // the saved entry remains and the user stays on this page.
                await App.Database.SaveRatingGainsAsync(ratingGainsEntry);

                // Retrieve losses from the database and navigate to RatingLossesPage
                var lossesEntry = await App.Database.GetLossesAsync();

                if (lossesEntry == null || lossesEntry.Count == 0)
                {
                    Console.WriteLine("❌ No losses found in the database.");
                    await DisplayAlert("Error", "No losses found to rate.", "OK");
                    return;
                }

                // ✅ LOG RETRIEVED LOSSES
                foreach (var loss in lossesEntry)
                {
                    Console.WriteLine($"🔹 Loss: {loss.Loss1}, {loss.Loss2}, {loss.Loss3}, {loss.Loss4}");
                }

                // The retrieved losses are handed to the next page, which is pushed onto this
                // page's navigation stack.
                var ratingLossesPage = new RatingLossesPage(lossesEntry);
                await Navigation.PushAsync(ratingLossesPage);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Error saving ratings: {ex.Message}");
                await DisplayAlert("Error", "Something went wrong while saving ratings.", "OK");
            }
        }
    }
}
