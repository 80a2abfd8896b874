/*
 * Drives the app end to end through the console host. Each test starts it with Phone.Start,
 * replays the typed lines in Pages to reach a page, and then checks the alerts and page text the
 * host printed and the rows App.Database holds. The numbers in typed lines are those the host
 * prints before each entry, radio button and button of the top page, counted from 1 in display
 * order. WithoutTable forces save failures by dropping one table and recreating the database
 * afterward.
 */
using Host;
using NoRegrets;
using NoRegrets.Data;
using Xunit;

// The tests share one app database, which each start of the app empties.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoRegrets.Tests;

/// <summary>
/// Each test starts the app in stubs/Host and types into its pages as a person would.
/// </summary>
public class FlowTests
{
    // The typed input that fills each page, in the app's order from the start page on.
    private static readonly string[][] Pages =
    {
        new[] { "1" },                                                                      // MainPage
        new[] { "1 Move to Berlin", "2" },                                                  // DecisionPage
        new[] { "1 New job", "2 Better pay", "3 Bigger flat", "4 New friends", "5" },       // GainsPage
        new[] { "1 Old friends", "2 Family", "3 Moving costs", "4 Language", "5" },         // LossesPage
        new[] { "1 Stay", "2 Move later", "3 Work remotely", "4 Move to Hamburg", "5" },    // AlternativesPage
        new[] { "3", "5" },                                                                 // UrgencyPage: Urgent, 2
        new[] { "3", "8", "14", "20", "21" },                                               // RatingGainsPage: 2 + 2 + 3 + 4
        new[] { "5", "10", "15", "20", "21" },                                              // RatingLossesPage: 4 + 4 + 4 + 4
        new[] { "1", "7", "13", "19", "21" },                                               // RatingAlternativesPage: 0 + 1 + 2 + 3
        new[] { "4", "5" },                                                                 // ValuesPage: Very Consistent, 3
    };

    /// <summary>
    /// xUnit makes a new FlowTests instance for each test, so each test prints into a fresh writer.
    /// </summary>
    private readonly StringWriter _output = new();

    /// <summary>
    /// Starts the app and fills the first <paramref name="pages"/> pages.
    /// </summary>
    private Phone WalkThrough(int pages)
    {
        var phone = Phone.Start(_output);
        // Pages.Take(2), for example, replays the MainPage and DecisionPage lines, leaving
        // GainsPage on top.
        foreach (var line in Pages.Take(pages).SelectMany(page => page))
            phone.Type(line);
        return phone;
    }

    /// <summary>
    /// Types the lines and returns what the host printed for them.
    /// </summary>
    private string Type(Phone phone, params string[] lines)
    {
        // Clearing drops everything printed earlier, the walk-through included, so the result
        // holds only these lines' output. Tests that check a page header read _output before any
        // Type call clears it.
        _output.GetStringBuilder().Clear();
        foreach (var line in lines)
            phone.Type(line);
        return _output.ToString();
    }

    /// <summary>
    /// Drops the table, as a broken database file would lose it, runs the steps, and then makes
    /// the database anew for the next test.
    /// </summary>
    private static async Task WithoutTable(string table, Action steps)
    {
        // A separate connection on the same file, closed by the using block before the steps run.
        // The name must be the stored table name: the class name unless a Table attribute sets
        // another, as DecisionEntry's sets Decision.
        using (var db = new SQLite.SQLiteConnection(App.Database.DatabasePath))
            db.Execute($"DROP TABLE {table}");
        try
        {
            steps();
        }
        finally
        {
            // Runs even when an assertion in the steps throws, so later tests find every table
            // again.
            await App.Database.ResetDatabaseAsync();
        }
    }

    [Fact]
    public async Task Start_ShowsMainPage_LeadingToDecisionPage_WithTablesOfAnEarlierRunEmptied()
    {
        // This first run saves a decision, so the Null check below proves that the second start
        // removed it.
        WalkThrough(2);
        Assert.NotNull(await App.Database.GetDecisionAsync());

        var phone = Phone.Start(_output);

        Assert.IsType<MainPage>(phone.TopPage);
        Assert.Null(await App.Database.GetDecisionAsync());
        Type(phone, "1");
        Assert.IsType<DecisionPage>(phone.TopPage);
    }

    [Fact]
    public async Task DecisionPage_RefusesABlankDecision_ThenSavesIt()
    {
        var phone = WalkThrough(1);

        // "1  " trims to "1", so entry 1 gets an empty string rather than spaces. "2" then taps
        // Next with it blank.
        Assert.Contains("! Error: Please enter a decision. [OK]", Type(phone, "1  ", "2"));
        Assert.IsType<DecisionPage>(phone.TopPage);

        Type(phone, Pages[1]);
        Assert.IsType<GainsPage>(phone.TopPage);
        Assert.Equal("Move to Berlin", (await App.Database.GetDecisionAsync())!.Decision);
    }

    [Fact]
    public async Task GainsPage_RefusesABlankGain_ThenSavesAllFour()
    {
        var phone = WalkThrough(2);

        // Entry 4 is emptied the same way, so only the fourth field is blank.
        Assert.Contains("! Missing Information: Please fill in all four fields. [OK]", Type(phone, "1 New job", "2 Better pay", "3 Bigger flat", "4  ", "5"));
        Assert.IsType<GainsPage>(phone.TopPage);

        Type(phone, Pages[2]);
        Assert.IsType<LossesPage>(phone.TopPage);
        // Assert.Single shows that the refused attempt wrote no row.
        var gains = Assert.Single(await App.Database.GetGainsAsync());
        Assert.Equal(new[] { "New job", "Better pay", "Bigger flat", "New friends" }, new[] { gains.Gain1, gains.Gain2, gains.Gain3, gains.Gain4 });
    }

    [Fact]
    public async Task GainsPage_ShowsAnError_WhenTheSaveFails()
    {
        var phone = WalkThrough(2);
        // With GainsEntry gone, saving valid gains fails and the page stays on top.
        await WithoutTable("GainsEntry", () =>
        {
            Assert.Contains("! Error: Something went wrong saving the gains. [OK]", Type(phone, Pages[2]));
            Assert.IsType<GainsPage>(phone.TopPage);
        });
    }

    [Fact]
    public async Task LossesPage_RefusesAMissingLoss_ThenSavesAllFour()
    {
        var phone = WalkThrough(3);

        // Only entry 1 is filled. The other three were never typed into.
        Assert.Contains("! Missing Information: Please fill in all four fields. [OK]", Type(phone, "1 Old friends", "5"));
        Assert.IsType<LossesPage>(phone.TopPage);

        Type(phone, Pages[3]);
        Assert.IsType<AlternativesPage>(phone.TopPage);
        var losses = Assert.Single(await App.Database.GetLossesAsync());
        Assert.Equal(new[] { "Old friends", "Family", "Moving costs", "Language" }, new[] { losses.Loss1, losses.Loss2, losses.Loss3, losses.Loss4 });
    }

    [Fact]
    public async Task AlternativesPage_RefusesAMissingAlternative_ThenSavesAllFour()
    {
        var phone = WalkThrough(4);

        // Tapping Next with no entry filled at all.
        Assert.Contains("! Missing Information: Please fill in all four fields. [OK]", Type(phone, "5"));
        Assert.IsType<AlternativesPage>(phone.TopPage);

        Type(phone, Pages[4]);
        Assert.IsType<UrgencyPage>(phone.TopPage);
        var alternatives = Assert.Single(await App.Database.GetAlternativesAsync());
        Assert.Equal(new[] { "Stay", "Move later", "Work remotely", "Move to Hamburg" }, new[] { alternatives.Alternative1, alternatives.Alternative2, alternatives.Alternative3, alternatives.Alternative4 });
    }

    [Fact]
    public async Task UrgencyPage_RefusesNoChoice_ThenSavesTheLevel()
    {
        var phone = WalkThrough(5);

        // Control 5 is Next. No urgency button has been checked yet.
        Assert.Contains("! Error: Please select an urgency level. [OK]", Type(phone, "5"));
        Assert.IsType<UrgencyPage>(phone.TopPage);

        Type(phone, Pages[5]);
        Assert.IsType<RatingGainsPage>(phone.TopPage);
        // Only urgency is saved so far. Urgent is 2, and 2 / 54 * 100 ≈ 3.703704, compared to 6
        // decimal places.
        Assert.Equal(2 / 54.0 * 100.0, await App.Database.CalculateScoreAsync(), 6);
    }

    [Fact]
    public async Task RatingGainsPage_ShowsTheDecision_RefusesAMissingRating_ThenSavesEach()
    {
        var phone = WalkThrough(6);

        // The decision text is the first line after the page header.
        Assert.Contains($"== RatingGainsPage{Environment.NewLine}Move to Berlin{Environment.NewLine}", _output.ToString());
        // Control 21 is Next, after 20 rating buttons, five per gain. Pages[6] picks the 3rd, 3rd,
        // 4th and 5th button of the four groups, read as 2, 2, 3 and 4 counting from 0.
        Assert.Contains("! Error: Please select a rating for each gain. [OK]", Type(phone, "21"));
        Assert.IsType<RatingGainsPage>(phone.TopPage);

        Type(phone, Pages[6]);
        Assert.IsType<RatingLossesPage>(phone.TopPage);
        var rating = Assert.Single(await App.Database.GetAllRatingGainsAsync());
        Assert.Equal(new[] { 2, 2, 3, 4 }, new[] { rating.GainRating1, rating.GainRating2, rating.GainRating3, rating.GainRating4 });
    }

    [Fact]
    public async Task RatingLossesPage_CountsAChangedRatingOnce_ThenSavesEach()
    {
        var phone = WalkThrough(7);

        // Buttons 1 to 5 all belong to the first loss's group, so its rating changes four times
        // before Next refuses the three unrated losses.
        Assert.Contains("! Error: Please select a rating for each Loss. [OK]", Type(phone, "1", "2", "3", "4", "5", "21"));
        Assert.IsType<RatingLossesPage>(phone.TopPage);

        Type(phone, Pages[7]);
        Assert.IsType<RatingAlternativesPage>(phone.TopPage);
        // 11 is the saved gains (2 + 2 + 3 + 4) and 16 is four losses at 4. Any extra count of the
        // changed first rating would move the sum away from 29.
        Assert.Equal((2 + 11 + 16) / 54.0 * 100.0, await App.Database.CalculateScoreAsync(), 6);
    }

    [Fact]
    public async Task RatingLossesPage_ShowsAnError_WhenLoadingTheAlternativesOrSavingFails()
    {
        var phone = WalkThrough(7);
        // Pages[7] rates every loss and taps Next. With AlternativesEntry gone, opening the next
        // page fails.
        await WithoutTable("AlternativesEntry", () =>
            Assert.Contains("! Error: Something went wrong while opening the alternatives. [OK]", Type(phone, Pages[7])));
        // The ratings stay checked from the step above, so tapping Next alone reaches the save,
        // which fails without its table.
        await WithoutTable("RatingLossesEntry", () =>
            Assert.Contains("! Error: Something went wrong while saving ratings. [OK]", Type(phone, "21")));
        Assert.IsType<RatingLossesPage>(phone.TopPage);
    }

    [Fact]
    public async Task RatingAlternativesPage_ShowsTheDecision_RefusesAMissingRating_ThenSavesEach()
    {
        var phone = WalkThrough(8);

        Assert.Contains($"== RatingAlternativesPage{Environment.NewLine}Move to Berlin{Environment.NewLine}", _output.ToString());
        // Only three alternatives are rated, and the fourth group stays unset.
        Assert.Contains("! Error: Please select a rating for each alternative. [OK]", Type(phone, "1", "7", "13", "21"));
        Assert.IsType<RatingAlternativesPage>(phone.TopPage);

        Type(phone, Pages[8]);
        Assert.IsType<ValuesPage>(phone.TopPage);
        var rating = Assert.Single(await App.Database.GetAllRatingAlternativesAsync());
        // Buttons 1, 7, 13 and 19 are the 1st, 2nd, 3rd and 4th of successive groups of six, read
        // as 0 to 3.
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { rating.AlternativeRating1, rating.AlternativeRating2, rating.AlternativeRating3, rating.AlternativeRating4 });
    }

    [Fact]
    public async Task ValuesPage_RefusesNoChoice_ThenSavesTheLevel_ThatGetSelectedValuesAsyncReads()
    {
        var phone = WalkThrough(9);

        Assert.Contains("! Error: Please select a value level. [OK]", Type(phone, "5"));
        Assert.IsType<ValuesPage>(phone.TopPage);

        // Button 3 is the third level, saved as 2. The single-value result shows that the refused
        // attempt saved nothing.
        Type(phone, "3", "5");
        Assert.IsType<ScorePage>(phone.TopPage);
        Assert.Equal(new[] { 2 }, await App.Database.GetSelectedValuesAsync());
    }

    [Fact]
    public async Task ScorePage_ShowsTheScoreOfTheSavedRatings_AndCloseApplicationEmptiesTheTables()
    {
        var phone = WalkThrough(10);

        // 38 / 54 * 100 ≈ 70.37, so the printed score begins with 70.
        Assert.IsType<ScorePage>(phone.TopPage);
        // 2 + 11 + 16 + 6 + 3 = 38 points of 54
        Assert.Contains("This is your score: 70", _output.ToString());

        // Button 1 is ScorePage's close button. Afterward no gains remain and the score of empty
        // tables is 0.
        Type(phone, "1");
        Assert.Empty(await App.Database.GetGainsAsync());
        Assert.Equal(0, await App.Database.CalculateScoreAsync());
    }

    [Fact]
    public async Task ResetDatabaseAsync_DropsTheOldRows_AndLeavesTheDatabaseWritable()
    {
        WalkThrough(2);

        await App.Database.ResetDatabaseAsync();

        Assert.Null(await App.Database.GetDecisionAsync());
        // The test expects 1 from the save, showing that the recreated table takes a new row.
        Assert.Equal(1, await App.Database.SaveDecisionAsync(new DecisionEntry { Decision = "Stay" }));
    }
}
