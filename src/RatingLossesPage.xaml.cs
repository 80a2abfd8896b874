/*
 * Turns the given loss entries into rating rows, records the rating picked for each loss, and
 * saves those ratings before moving on to rating the alternatives. The constructor makes one row
 * per non-empty loss text, tagged with its slot number 1 to 4. Radio button handlers read that
 * slot number from the button's GroupName, map its label to a 0 to 4 rating, and store it by slot.
 * OnNextPageClicked reads only the dictionary filled by OnRatingSelected, copies it into one
 * RatingLossesEntry, saves it, then opens RatingAlternativesPage with the stored alternatives.
 */
using NoRegrets.Data;
using System.Collections.Generic;
using SQLite;

namespace NoRegrets
{
    public partial class RatingLossesPage : ContentPage
    {
        public string rowsAffected;
        public List<LossesDisplay> LossesList { get; set; }

        public List<AlternativesEntry> alternatives { get; private set; }

        public RatingLossesPage(List<LossesEntry> losses)
        {
            InitializeComponent();  // Keep this at the top

            // Id is the loss's slot within its entry, not a database key. For example, an entry
            // with only Loss1 and Loss3 filled gives rows with Id 1 and 3. Rows from different
            // entries can share an Id.
            LossesList = new List<LossesDisplay>();
            foreach (var l in losses)
            {
                if (!string.IsNullOrEmpty(l.Loss1))
                    LossesList.Add(new LossesDisplay { Id = 1, LossText = l.Loss1 });

                if (!string.IsNullOrEmpty(l.Loss2))
                    LossesList.Add(new LossesDisplay { Id = 2, LossText = l.Loss2 });

                if (!string.IsNullOrEmpty(l.Loss3))
                    LossesList.Add(new LossesDisplay { Id = 3, LossText = l.Loss3 });

                if (!string.IsNullOrEmpty(l.Loss4))
                    LossesList.Add(new LossesDisplay { Id = 4, LossText = l.Loss4 });
            }

            // A List<T> sends no change notices, so the context is set after the list is filled
            // and the bound view reads it complete.
            BindingContext = this;  // Ensure binding is set after initialization
        }

        public async Task<List<LossesEntry>> GetLossesAsync()
        {
            return await App.Database.GetLossesAsync();
        }

        public class LossesDisplay
        {
            public int Id { get; set; }
            public string LossText { get; set; }
            public int RatingValue { get; set; }
        }

        private void OnLossesSelected(object sender, CheckedChangedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                // CheckedChanged also fires on the button being unchecked, so only the newly
                // checked one is recorded.
                if (radioButton.IsChecked && int.TryParse(radioButton.GroupName, out int lossId))
                {
                    _selectedValue[lossId] = GetRatingFromLabel(radioButton.Content.ToString());
                }
            }
        }

        /// <summary>
        /// Keyed by slot number, so a later choice for the same loss replaces the earlier one.
        /// </summary>
        private Dictionary<int, int> _selectedValue = new Dictionary<int, int>();
        private async void LoadLossesData()
        {
            // The returned losses are only checked for being present. When there are none, an
            // alert is shown and nothing else changes.
            var losses = await GetLossesAsync();
            if (losses == null || losses.Count == 0)
            {
                await DisplayAlert("Error", "No losses found to rate.", "OK");
                return;
            }

            BindingContext = this; // Ensure binding is set correctly
        }

        private Dictionary<int, int> _selectedRatings = new Dictionary<int, int>();

        private void OnRatingSelected(object sender, CheckedChangedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                if (radioButton.IsChecked)
                {
                    // GroupName holds the LossId
                    if (int.TryParse(radioButton.GroupName, out int lossId))
                    {
                        // Convert the label to its rating value
                        int selectedRating = GetRatingFromLabel(radioButton.Content.ToString());

                        // Because the indexer overwrites, Count is the number of distinct slots
                        // rated, not the number of clicks.
                        _selectedRatings[lossId] = selectedRating; // Store properly

                    }
                    else
                    {
                        Console.WriteLine($"❌ Error: Unable to parse lossId from GroupName.");
                    }
                }
            }
        }

        /// <summary>
        /// Converts the selected RadioButton label to the correct rating value.
        /// </summary>
        /// <param name="label">The selected label from the RadioButton.</param>
        /// <returns>The mapped integer rating value.</returns>
        private int GetRatingFromLabel(string label)
        {
            // Null or empty labels get the same -1 as unrecognised text.
            if (string.IsNullOrEmpty(label))
            {
                return -1; // Return an invalid rating
            }

            // Normalize the label: Trim spaces and convert to lowercase
            label = label.Trim().ToLower();

            int ratingValue;
            // Lower values are more severe: "catastrophic" is 0 and "not serious" is 4. For
            // example, " Very Serious " becomes "very serious" and maps to 1.
            switch (label)
            {
                case "catastrophic":
                    ratingValue = 0;
                    break;
                case "very serious":
                    ratingValue = 1;
                    break;
                case "serious":
                    ratingValue = 2;
                    break;
                case "hardly serious":
                    ratingValue = 3;
                    break;
                case "not serious":
                    ratingValue = 4;
                    break;
                default:
                    ratingValue = -1; // Unknown label
                    break;
            }
            return ratingValue;
        }


        private async void OnNextPageClicked(object sender, EventArgs e)
        {
            // Four distinct slots must be rated, and -1 results count toward the four. With fewer
            // than four non-empty losses, Count cannot reach 4 and this alert always shows.
            if (_selectedRatings == null || _selectedRatings.Count < 4)
            {
                await DisplayAlert("Error", "Please select a rating for each Loss.", "OK");
                return;
            }

            try
            {
                var ratingLossesEntry = new RatingLossesEntry();

                // Assign each loss rating to its own field
                foreach (var lossRating in _selectedRatings)
                {
                    int lossId = lossRating.Key;    // This is the actual LossId
                    int ratingValue = lossRating.Value; // This is the rating (0-4)

                    // Keys outside 1 to 4 match no case and are dropped. A slot missing from the
                    // dictionary keeps the new entry's default value.
                    switch (lossId)
                    {
                        case 1:
                            ratingLossesEntry.LossRating1 = ratingValue;
                            break;
                        case 2:
                            ratingLossesEntry.LossRating2 = ratingValue;
                            break;
                        case 3:
                            ratingLossesEntry.LossRating3 = ratingValue;
                            break;
                        case 4:
                            ratingLossesEntry.LossRating4 = ratingValue;
                            break;
                    }
                }

                // The ratings are saved before the alternatives are loaded. If the alternatives
                // are missing or fail to load, the save has already happened and the page stays
                // open.
                await App.Database.SaveRatingLossesAsync(ratingLossesEntry);

                // Load existing alternatives
                try
                {
                    // The nested try gives load or navigation failures their own message. A save
                    // failure reaches the outer catch instead.
                    var alternatives = await App.Database.GetAlternativesAsync();

                    if (alternatives == null || alternatives.Count == 0)
                    {
                        await DisplayAlert("Error", "No alternatives found", "OK");
                        return;
                    }

                    // Pass the alternatives to the next page
                    await Navigation.PushAsync(new RatingAlternativesPage(alternatives));
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"❌ Error opening alternatives: {ex.Message}");
                    await DisplayAlert("Error", "Something went wrong while opening the alternatives.", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Error saving ratings: {ex.Message}");
                await DisplayAlert("Error", "Something went wrong while saving ratings.", "OK");
            }
        }

    }
}
