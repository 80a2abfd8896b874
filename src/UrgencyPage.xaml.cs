/*
 * Records which urgency radio button is checked as a level from 0 to 3. The Next handler refuses
 * to continue without a level, saves it as an UrgencyEntry, and opens RatingGainsPage with the
 * gains already in the database.
 */
using NoRegrets.Data;

namespace NoRegrets
{
    public partial class UrgencyPage : ContentPage
    {
        /// <summary>
        /// -1 means no choice. It equals GetUrgencyLevel's default, so a button whose text matches
        /// no case also counts as unchosen.
        /// </summary>
        private int _selectedUrgency = -1;

        public UrgencyPage()
        {
            InitializeComponent();
        }

        private void OnUrgencySelected(object sender, CheckedChangedEventArgs e)
        {
            if (sender is RadioButton selectedRadioButton && selectedRadioButton.Content != null)
            {
                // A null ToString result becomes the empty string, which maps to -1.
                _selectedUrgency = GetUrgencyLevel(selectedRadioButton.Content.ToString() ?? string.Empty);
            }
        }

        /// <summary>
        /// Maps by display text, so these cases must match the RadioButton Content strings exactly.
        /// </summary>
        private int GetUrgencyLevel(string urgencyText)
        {
            switch (urgencyText)
            {
                case "Not Urgent":
                    return 0;
                case "Somewhat Urgent":
                    return 1;
                case "Urgent":
                    return 2;
                case "Very Urgent":
                    return 3;
                default:
                    // Any unmatched text, including an empty string, yields -1 and blocks the Next
                    // step.
                    return -1;
            }
        }

        private async void OnNextPageClicked(object sender, EventArgs e)
        {
            if (_selectedUrgency == -1)
            {
                await DisplayAlert("Error", "Please select an urgency level.", "OK");
                return;
            }

            try
            {
                // The level is saved before the gains are loaded. A failure in either call keeps
                // this page and shows the alert.
                await App.Database.SaveUrgencyAsync(new UrgencyEntry { SelectedUrgency = _selectedUrgency });

                var gains = await App.Database.GetGainsAsync();
                // RatingGainsPage receives the gains list directly rather than reading it itself.
                await Navigation.PushAsync(new RatingGainsPage(gains));
            }
            catch (Exception ex)
            {
                Console.WriteLine("❌ Error saving urgency: " + ex.Message);
                await DisplayAlert("Error", "Something went wrong saving the urgency.", "OK");
            }
        }
    }
}
