using System.Diagnostics;

namespace NoRegrets;

public partial class ScorePage : ContentPage
{
	public ScorePage()
	{
		InitializeComponent();
        // DisplayScore is async void, so the constructor returns before the score is read. The
        // label is filled in when the query completes, or shows the error text if it throws.
        DisplayScore(); // Method to display the score
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            const string imageFile = "score.png";
            await FileSystem.AppPackageFileExistsAsync(imageFile);

            using var stream = await FileSystem.OpenAppPackageFileAsync(imageFile);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The score is shown rounded to a whole number, e.g. 72.6 shows as 73.
    /// </summary>
    private async void DisplayScore()
    {
        try
        {
            // Call the CalculateScore function from the database
            double calculatedScore = await App.Database.CalculateScoreAsync();

            // Format and display the score without decimals
            ScoreLabel.Text = $"This is your score: {calculatedScore:F0}";
        }
        catch (Exception)
        {
            ScoreLabel.Text = "Error calculating score.";
        }
    }

    /// <summary>
    /// The clear is awaited, so all tables are emptied before the window and activities close.
    /// </summary>
    private async void OnCloseApplicationClicked(object sender, EventArgs e)
    {
        // Clear all tables
        await App.Database.ClearTablesAsync();
        Console.WriteLine("All tables cleared successfully.");
        // Close the MAUI application
        Process.GetCurrentProcess().CloseMainWindow();
        // FinishAffinity closes this activity and those below it in its task. The null check skips
        // this when no activity is current.
#if ANDROID
        Platform.CurrentActivity?.FinishAffinity();  // If on Android
#endif
    }

    public void ClearTables()
    {
        _database.Execute("DELETE FROM GainsEntry");
        _database.Execute("DELETE FROM LossesEntry");
        _database.Execute("DELETE FROM AlternativesEntry");
        _database.Execute("DELETE FROM RatingGainsEntry");
        _database.Execute("DELETE FROM RatingLossesEntry");
        _database.Execute("DELETE FROM RatingAlternativesEntry");
        _database.Execute("DELETE FROM UrgencyEntry");
        _database.Execute("DELETE FROM ValuesEntry");
    }
}
