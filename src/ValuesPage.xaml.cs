/*
 * Lets the user rate how consistent a choice is with their values, then saves that rating.
 * Radio-button events turn the checked button's text into a level from 0 to 3 kept in
 * _selectedValue. The Next handler then stores the level through App.Database and pushes the score
 * page.
 */
using NoRegrets.Data;

namespace NoRegrets
{
    public partial class ValuesPage : ContentPage
    {
        /// <summary>
        /// A value of -1 means nothing is chosen yet. The Next handler will not save while the
        /// field holds this value.
        /// </summary>
        private int _selectedValue = -1;

        public ValuesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A label that is not recognised maps to -1, which clears any earlier choice.
        /// </summary>
        private void OnValueSelected(object sender, CheckedChangedEventArgs e)
        {
            // Get the selected RadioButton
            if (sender is RadioButton selectedRadioButton && selectedRadioButton.Content != null)
            {
                string selectedText = selectedRadioButton.Content.ToString() ?? string.Empty;
                if (!string.IsNullOrEmpty(selectedText))
                {   
                    // Assign the numeric value based on the selected content
                    _selectedValue = GetValueLevel(selectedText);
                }
            }
        }

        /// <summary>
        /// The match uses the exact, case-sensitive label text. For example, "Somewhat Consistent"
        /// gives 1, and any other spelling gives -1.
        /// </summary>
        private int GetValueLevel(string valuesText)
        {
            switch (valuesText)
            {
                case "Inconsistent":
                    return 0;
                case "Somewhat Consistent":
                    return 1;
                case "Consistent":
                    return 2;
                case "Very Consistent":
                    return 3;
                default:
                    return -1; // Return -1 for unknown text
            }
        }

        private async void OnNextPageClicked(object sender, EventArgs e)
        {
            if (_selectedValue == -1)
            {
                await DisplayAlert("Error", "Please select a value level.", "OK");
                return;
            }

            try
            {
                // Sends a level from 0 to 3. A result of zero or less raises the failed-save
                // alert.
                int result = await App.Database.InsertValuesAsync(_selectedValue);

                if (result <= 0)
                {
                    await DisplayAlert("Error", "Failed to save values.", "OK");
                }

                // Navigate to the next page
                await Navigation.PushAsync(new ScorePage());
            }
            catch (Exception ex)
            {
                // Log and display an error message if something goes wrong
                Console.WriteLine("❌ Error saving value: " + ex.Message);
                await DisplayAlert("Error", "Something went wrong saving the value.", "OK");
            }
        }
    }
}
