/*
 * Builds one shared DatabaseHelper in the static constructor, exposes it through Database, and
 * starts the app inside a NavigationPage rooted at MainPage so pages can push onto it.
 */
using System;
using Microsoft.Maui.Controls;
using NoRegrets;
using Microsoft.Maui.Platform;
using System.IO;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;

namespace NoRegrets;

public partial class App : Application
{
    public static string DatabasePath { get; private set; } = Path.Combine(FileSystem.AppDataDirectory, "MyDatabase.db");
    private static readonly DatabaseHelper _database;

    static App()
    {
        // The helper's file lives under LocalApplicationData as NoRegrets.db3.
        string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NoRegrets.db3");
        _database = new DatabaseHelper(dbPath);
    }

    public static DatabaseHelper Database
    {
        get
        {
            return _database;
        }
    }

    public App()
    {
        InitializeComponent();
        MainPage = new NavigationPage(new MainPage());

        // Clear the database when the app starts
        ClearDatabaseOnStartup();
    }

    /// <summary>
    /// The constructor does not await this call, so clearing may still be running when the first
    /// page appears.
    /// </summary>
    private async void ClearDatabaseOnStartup()
    {
        await Database.ClearTablesAsync();
    }
}
