using SQLite;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using NoRegrets.Data;
using System.Collections.Generic;
using System;


namespace NoRegrets
{
    /// <summary>
    /// Holds one async connection for the app's tables; a reset deletes the file at that
    /// connection's path.
    /// </summary>
    public class DatabaseHelper
    {
        private readonly SQLiteAsyncConnection _database;
        public string DatabasePath { get; set; }

        //Making a reference to the Database.cs file so I can use the Database.cs file in this file
        internal Database Database { get; private set; }
        /// <summary>
        /// Constructor for the DatabaseHelper class.
        /// Initializes the database connection and creates tables if they don't exist.
        /// </summary>
        /// <param name="dbPath"></param>
        public DatabaseHelper(string dbPath)
        {
            // Only null is rejected here; an empty path goes straight on to the connection.
            if (dbPath == null)
            {
                throw new ArgumentNullException(nameof(dbPath), "Database path cannot be null");
            }

            DatabasePath = dbPath;

            //This is so I can use the Database class in this file
            Database = new Database(dbPath);

            // now is able to use Sqlite-net library
            _database = new SQLiteAsyncConnection(dbPath);

            // Blocks the constructor until the tables exist. Running the work inside Task.Run
            // keeps the wait off the caller's synchronization context, so blocking on the UI
            // thread does not deadlock on its own continuation.
            Task.Run(async () =>
            {
                await InitializeDatabaseAsync();
            }).Wait(); // Ensures the database is initialized synchronously

            InitializeDatabaseAsync();
        }
        /// <summary>
        /// Initializes the database by creating all required tables if they don't exist.
        /// </summary>
        /// <returns></returns>
        private async Task InitializeDatabaseAsync()
        {
            // Failures are logged and swallowed, so a constructor or reset that calls this never
            // throws from table creation. Later queries can then fail against a missing table.
            try
            {
                Console.WriteLine("🔄 Checking if database tables exist...");

                // With sqlite-net, CreateTableAsync creates a missing table and adds new columns
                // to an existing one, so it is safe to run on every start.
                await _database.CreateTableAsync<DecisionEntry>(); // Ensures DecisionEntry table exists
                await _database.CreateTableAsync<GainsEntry>();    // Ensures GainsEntry table exists
                await _database.CreateTableAsync<LossesEntry>();   // Ensures LossesEntry table exists
                await _database.CreateTableAsync<UrgencyEntry>();   // Ensures UrgencyEntry table exists
                await _database.CreateTableAsync<AlternativesEntry>();   // Ensures AlternativesEntry table exists
                await _database.CreateTableAsync<RatingGainsEntry>();   // Ensures Ratinggains table exists
                await _database.CreateTableAsync<RatingLossesEntry>();   // Ensures Ratinglosses table exists
                await _database.CreateTableAsync<RatingAlternativesEntry>();   // Ensures Ratingalts table exists
                await _database.CreateTableAsync<ValuesEntry>();   // Ensures ValuesEntry table exists

                Console.WriteLine("✅ Database tables initialized successfully.");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Database Initialization Error: {ex.Message}");
            }
        }
        public async Task LogTableSchemaAsync()
        {
            await _database.QueryAsync<TableInfo>("PRAGMA table_info(LossesEntry);");
        }
        /// <summary>
        /// Saves the decision made by the user to the database as a DecisionEntry.
        /// </summary>
        /// <param name="decision"></param>
        /// <returns></returns>
        public async Task<int> SaveDecisionAsync(DecisionEntry decision)
        {
            // Returns 0 for a null or blank decision and for any database error, and the row count
            // from InsertAsync (1) on success. DecisionPage treats 0 as failure.
            try
            {
                // Ensure the decision is not empty
                if (decision == null || string.IsNullOrWhiteSpace(decision.Decision))
                {
                    Console.WriteLine("❌ Error: Attempted to save an empty decision.");
                    return 0;
                }

                return await _database.InsertAsync(decision);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Database Save Error: {ex.Message}");
                return 0;
            }
        }
        /// <summary>
        /// Retrieves the first decision entry from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<DecisionEntry?> GetDecisionAsync()
        {
            // An empty table gives null; an error is thrown on to the caller.
            return await _database.Table<DecisionEntry>().FirstOrDefaultAsync();
        }
        /// <summary>
        /// Saves an alternative entry to the database.
        /// </summary>
        /// <param name="alternative"></param>
        /// <returns></returns>
        public async Task SaveAlternativesAsync(AlternativesEntry alternative)
        {
            // A null entry throws InvalidOperationException, not ArgumentNullException, so callers
            // catching by type must expect this one.
            if (alternative == null)
            {
                throw new InvalidOperationException("Alternative entry is null.");
            }

            await _database.InsertAsync(alternative);
        }
        /// <summary>
        /// Retrieves all alternatives entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<AlternativesEntry>> GetAlternativesAsync()
        {
            return await _database.Table<AlternativesEntry>().ToListAsync();
        }
        /// <summary>
        /// Saves the rating for an alternative entry to the database.
        /// </summary>
        /// <param name="rating"></param>
        /// <returns></returns>
        public async Task SaveRatingAlternativesAsync(RatingAlternativesEntry rating)
        {
            if (rating == null)
            {
                throw new InvalidOperationException("Rating entry is null.");
            }
            await _database.InsertAsync(rating);
        }
        /// <summary>
        /// Saves a gains entry to the database.
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public async Task SaveGainsAsync(GainsEntry gain)
        {
            if (gain == null)
            {
                throw new InvalidOperationException("Gain entry is null.");
            }
            await _database.InsertAsync(gain);
        }
        /// <summary>
        ///  Saves a rating for a gains entry to the database.
        /// </summary>
        /// <param name="rating"></param>
        /// <returns></returns>
        public async Task SaveRatingGainsAsync(RatingGainsEntry rating)
        {
            if (rating == null)
            {
                throw new InvalidOperationException("Rating entry is null.");
            }
            await _database.InsertAsync(rating);
        }
        /// <summary>
        /// Retrieves all gains entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<GainsEntry>> GetGainsAsync()
        {
            return await _database.Table<GainsEntry>().ToListAsync();
        }
        /// <summary>
        /// Saves a losses entry to the database.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public async Task<int> SaveLossesAsync(LossesEntry entry)
        {
            // A nonzero Id updates the matching row and returns the rows changed, which is 0 if no
            // row has that Id. An Id of 0 inserts a new row. A null entry throws
            // NullReferenceException here.
            if (entry.Id != 0)
            {
                 return await _database.UpdateAsync(entry);
            }
            else
            {
                entry.Id = 0; // Ensure Id is not set for new entries
                return await _database.InsertAsync(entry);
            }
        }
        public async Task<int> SaveRatingLossesAsync(RatingLossesEntry entry)
        {
            return await _database.InsertAsync(entry);
        }
        /// <summary>
        /// Retrieves all losses entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<LossesEntry>> GetLossesAsync()
        {
            if (_database == null)
            {
                throw new InvalidOperationException("_database is not initialized.");
            }

            return await _database.Table<LossesEntry>().ToListAsync();
        }
        /// <summary>
        /// Retrieves all values entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<ValuesEntry>> GetAllValuesEntriesRawAsync()
        {
            string query = $"SELECT * FROM ValuesEntry";
            return await _database.QueryAsync<ValuesEntry>(query);
        }
        /// <summary>
        /// Saves a values entry to the database.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public async Task<int> SaveValuesAsync(ValuesEntry entry)
        {
            return await _database.InsertAsync(entry);
        }
        /// <summary>
        /// Retrieves values entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> GetValuesAsync()
        {
            // Flattens the four text columns of every row, in order Inconsistent to
            // VeryConsistent, and drops null or blank ones. For example, two rows with two filled
            // columns each give four strings.
            return (await _database.Table<ValuesEntry>()
                .ToListAsync())
                .SelectMany(l => new List<string>
                {
                    l.Inconsistent ?? string.Empty,
                    l.SomewhatConsistent ?? string.Empty,
                    l.Consistent ?? string.Empty,
                    l.VeryConsistent ?? string.Empty
                })
                .Where(text => !string.IsNullOrWhiteSpace(text)) 
                .ToList();
        }
        /// <summary>
        /// Retrieves selected values entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<int>> GetSelectedValuesAsync()
        {
            string query = $"SELECT ValueChoice FROM ValuesEntry";

            return await _database.QueryScalarsAsync<int>(query);
        }
        /// <summary>
        /// Inserts a value choice into the ValuesEntry table.
        /// </summary>
        /// <param name="valueChoice"></param>
        public async Task<int> InsertValuesAsync(int valueChoice)
        {
            // Construct the SQL query with a parameter
            string query = "INSERT INTO ValuesEntry (ValueChoice) VALUES (?)";

            // Execute the query
            return await _database.ExecuteAsync(query, valueChoice);
        }
        /// <summary>
        /// Saves an urgency entry to the database.
        /// </summary>
        /// <param name="urgency"></param>
        /// <returns></returns>
        public async Task<int> SaveUrgencyAsync(UrgencyEntry urgency)
        {
            return await _database.InsertAsync(urgency);
        }
        /// <summary>
        /// Retrieves all urgency entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> GetUrgencyAsync()
        {
            // Same flattening as GetValuesAsync, in order NotUrgent to VeryUrgent; a row with no
            // urgency text adds nothing.
            return (await _database.Table<UrgencyEntry>()
                .ToListAsync())
        .SelectMany(l => new List<string>
        {
            l.NotUrgent ?? string.Empty,
            l.SomewhatUrgent ?? string.Empty,
            l.Urgent ?? string.Empty,
            l.VeryUrgent ?? string.Empty
        })
        .Where(text => !string.IsNullOrWhiteSpace(text)) // Filter out null or whitespace strings
        .ToList();
        }
        /// <summary>
        /// Saves a generic entry to the database.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entry"></param>
        /// <returns></returns>
        public async Task SaveEntryAsync<T>(T entry) where T : new()
        {
            // this is to insert a new entry of the specified type into the database
            await _database.InsertAsync(entry);
        }
        /// <summary>
        /// Resets the database by deleting all tables and recreating them.
        /// </summary>
        /// <returns></returns>
        public async Task ResetDatabaseAsync()
        {
            // Errors, including a failed file delete, are logged and not rethrown, so a caller
            // cannot tell whether the reset happened.
            try
            {
                // Uses the path the connection was opened with, not the settable DatabasePath
                // property.
                string path = _database.DatabasePath;
                await _database.CloseAsync(); // The next call opens the new file

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                await InitializeDatabaseAsync(); // Recreates database
                Console.WriteLine("✅ Database reset successfully.");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Database Reset Error: {ex.Message}");
            }
        }
        /// <summary>
        /// Retrieves all rating alternatives entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<RatingAlternativesEntry>> GetAllRatingAlternativesAsync()
        {
            return await _database.Table<RatingAlternativesEntry>().ToListAsync();
        }

        /// <summary>
        /// Retrieves all rating gains entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<RatingGainsEntry>> GetAllRatingGainsAsync()
        {
            return await _database.Table<RatingGainsEntry>().ToListAsync();
        }

        /// <summary>
        /// Retrieves all rating alternatives entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<RatingAlternativesEntry>> GetRatingAlternativesAsync()
        {
            return await _database.Table<RatingAlternativesEntry>().ToListAsync();
        }
        /// <summary>
        /// Retrieves the rating alternatives entry from the database.
        /// </summary>
        /// <returns></returns>
        public RatingAlternativesEntry? GetRatingAlternatives()
        {
            // Opens a separate synchronous connection on DatabasePath, which the using block
            // disposes. It returns the first row, or null when the table is empty.
            using (var db = new SQLiteConnection(DatabasePath))
            {
                return db.Table<RatingAlternativesEntry>().FirstOrDefault();
            }
            
        }
        /// <summary>
        /// Retrieves all values entries from the database.
        /// </summary>
        /// <returns></returns>
        public async Task<List<ValuesEntry>> GetAllValuesEntriesAsync() 
        {
            string query = $"SELECT * FROM ValuesEntry";
            return await _database.QueryAsync<ValuesEntry>(query);
        }
        /// <summary>
        /// Calculates the total score based on the ratings and urgency entries.
        /// </summary>
        /// <returns></returns>
        public async Task<double> CalculateScoreAsync()
        {
            // Every row of each table counts, so repeated saves raise the score. Empty tables
            // contribute 0.
            List<RatingAlternativesEntry> ratingAlternativesEntries =
                await _database.Table<RatingAlternativesEntry>().ToListAsync();
            List<RatingGainsEntry> ratingGainsEntries =
                await _database.Table<RatingGainsEntry>().ToListAsync();
            List<RatingLossesEntry> ratingLossesEntries =
                await _database.Table<RatingLossesEntry>().ToListAsync();
            List<UrgencyEntry> urgencyEntries =
                await _database.Table<UrgencyEntry>().ToListAsync();
            List<ValuesEntry> valuesEntries = await GetAllValuesEntriesAsync();

            // Sum up the ratings from all entries
            int alternativeSum = ratingAlternativesEntries.Sum(entry =>
                entry.AlternativeRating1 + entry.AlternativeRating2 + entry.AlternativeRating3 + entry.AlternativeRating4);

            int gainsSum = ratingGainsEntries.Sum(entry =>
                entry.GainRating1 + entry.GainRating2 + entry.GainRating3 + entry.GainRating4);

            int lossesSum = ratingLossesEntries.Sum(entry =>
                entry.LossRating1 + entry.LossRating2 + entry.LossRating3 + entry.LossRating4);

            int urgencySum = urgencyEntries.Sum(entry => entry.SelectedUrgency);

            int valuesSum = valuesEntries.Sum(entry =>
                entry.ValueChoice);

            // Calculate the final result as a percentage
            double total = ((alternativeSum + gainsSum + lossesSum + urgencySum + valuesSum) / 54.0) * 100.0;

            return total;
        }

        /// <summary>
        /// Clears all tables in the database.
        /// </summary>
        /// <returns></returns>
        public async Task ClearTablesAsync()
        {
                // Deletes rows but keeps the tables. Nothing is caught, so the first failing
                // statement throws and the statements after it do not run.
                await _database.ExecuteAsync("DELETE FROM GainsEntry");
                await _database.ExecuteAsync("DELETE FROM LossesEntry");
                await _database.ExecuteAsync("DELETE FROM AlternativesEntry");
                await _database.ExecuteAsync("DELETE FROM RatingGainsEntry");
                await _database.ExecuteAsync("DELETE FROM RatingLossesEntry");
                await _database.ExecuteAsync("DELETE FROM RatingAlternativesEntry");
                await _database.ExecuteAsync("DELETE FROM UrgencyEntry");
                await _database.ExecuteAsync("DELETE FROM ValuesEntry");
                await _database.ExecuteAsync("DELETE FROM Decision");
        }
        /// <summary>
        /// This class is used to get the table info from the database.
        /// </summary>
        public class TableInfo
        {
            public string name { get; set; }
            public string type { get; set; }
            public int notnull { get; set; }
            public string dflt_value { get; set; }
        }
    }
}
