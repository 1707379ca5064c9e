/*
 * Exercises the database side of ChatterBotDA on the one SQLite file that DatabaseFixture creates.
 * Greetings, dictionary words and users are written and read back. Every test here sees the same
 * tables, so each test deletes the greeting and dictionary rows it adds, and later checks such as
 * the random-greeting test start clean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Xunit;

namespace MARViN.Tests
{
    /// <summary>
    /// Joins the collection whose definition gives every test the same DatabaseFixture instance, so
    /// the file and tables are made only once.
    /// </summary>
    [Collection("Database")]
    public class DatabaseTests
    {
        private readonly DatabaseFixture fixture;

        public DatabaseTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CreateDatabaseMakesTheFileOnce()
        {
            // The fixture deleted the file before its own call, so that call reported a new file;
            // a second call on the existing file returns false.
            Assert.True(fixture.Created);
            Assert.False(ChatterBotDA.CreateDatabase());
            ChatterBotDA.CheckGreetingDatabase("Hello there");
            // Creating the tables again on the same file is expected to fail with SQLiteException.
            Assert.Throws<SQLiteException>(() => ChatterBotDA.CreateTables());
        }

        [Fact]
        public void GreetingsAreKeptWithTheirActiveFlag()
        {
            Assert.True(ChatterBotDA.AddToGeetings("Hello there", true));
            Assert.True(ChatterBotDA.AddToGeetings("Go away", false));

            Assert.True(ChatterBotDA.CheckGreetingDatabase("Hello there"));
            Assert.False(ChatterBotDA.CheckGreetingDatabase("hello there"));
            Assert.Contains("Hello there", ChatterBotDA.GetActiveGreetings());
            Assert.DoesNotContain("Go away", ChatterBotDA.GetActiveGreetings());
            // An inactive greeting is left out of the active list but still appears in the full
            // table view.
            Assert.Single(ChatterBotDA.LoadGeetingsDataView().Select("text = 'Go away'"));

            Assert.True(ChatterBotDA.DeleteFromGeetings("Hello there"));
            Assert.True(ChatterBotDA.DeleteFromGeetings("Go away"));
            Assert.False(ChatterBotDA.CheckGreetingDatabase("Hello there"));
            Assert.Empty(ChatterBotDA.LoadGeetingsDataView().Select("text = 'Go away'"));
        }

        [Fact]
        public void RandomGreetingPicksAnActiveGreetingWithTheTimeOfDay()
        {
            ChatterBotDA.AddToGeetings("Good [TimeOfDay] commander", true);
            ChatterBotDA.AddToGeetings("Go away", false);

            // With exactly one active greeting left, every random pick must be that one, with
            // [TimeOfDay] replaced by the current time-of-day word.
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal("Good " + ChatterBotDA.GetTimeOfDay() + " commander", ChatterBotDA.randomGreeting());
            }

            ChatterBotDA.DeleteFromGeetings("Good [TimeOfDay] commander");
            // When the only remaining greeting is inactive, randomGreeting returns an empty
            // string.
            Assert.Equal("", ChatterBotDA.randomGreeting());
            ChatterBotDA.DeleteFromGeetings("Go away");
        }

        [Fact]
        public void DictionaryWordsAreKeptOncePerText()
        {
            Assert.True(ChatterBotDA.AddToDictionaryDatabase("BRB", "be right back", true));
            // A second add with the same text throws; Assert.Throws requires the exact Exception
            // type, not a subclass.
            Assert.Throws<Exception>(() => ChatterBotDA.AddToDictionaryDatabase("BRB", "again", true));
            Assert.True(ChatterBotDA.UpdateToDictionaryDatabase("BRB", "be right back soon", true));
            Assert.True(ChatterBotDA.AddToDictionaryDatabase("afk", "away from keyboard", false));

            DataRow[] rows = ChatterBotDA.LoadDictionaryDataView().Select("text = 'BRB'");
            Assert.Equal("be right back soon", Assert.Single(rows)["speech"]);
            Assert.True(ChatterBotDA.CheckDictionaryDatabase("afk"));
            Dictionary<string, string> dic = ChatterBotDA.LoadDictionary();
            // LoadDictionary keys entries by lowered text, so BRB is read as brb, and it holds
            // only active entries, so the stored afk is absent.
            Assert.Equal("be right back soon", dic["brb"]);
            Assert.False(dic.ContainsKey("afk"));

            Assert.True(ChatterBotDA.DeleteFromDictionary("BRB"));
            Assert.True(ChatterBotDA.DeleteFromDictionary("afk"));
            Assert.False(ChatterBotDA.CheckDictionaryDatabase("BRB"));
        }

        [Fact]
        public void EditedDictionaryIsWrittenBack()
        {
            ChatterBotDA.AddToDictionaryDatabase("lol", "laughing out loud", true);
            Dictionary<string, string> dic = ChatterBotDA.LoadDictionary();
            // These calls change only the in-memory dictionary, updating lol and adding ty, until
            // UpdateDatabaseFromDictionary writes both back.
            ChatterBotDA.AddOrUpdateDictionary(dic, "lol", "laughing");
            ChatterBotDA.AddOrUpdateDictionary(dic, "ty", "thank you");

            Assert.True(ChatterBotDA.UpdateDatabaseFromDictionary(dic));
            dic = ChatterBotDA.LoadDictionary();
            Assert.Equal("laughing", dic["lol"]);
            Assert.Equal("thank you", dic["ty"]);

            ChatterBotDA.DeleteFromDictionary("lol");
            ChatterBotDA.DeleteFromDictionary("ty");
        }

        [Fact]
        public void UsersWrittenToTheTableAreRead()
        {
            // Inserts two users straight into the user table over a separate connection: zed with
            // level 1 and inactive, amy with level 4 and active, each with its upper-cased name as
            // speech.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=ChatterBotMaster.sqlite;Version=3;"))
            {
                connection.Open();
                SQLiteCommand command = new SQLiteCommand("INSERT INTO user (name, level, speech, speechLevel, mins, score, active) " +
                    "VALUES (@name, @level, @speech, 2, 90, 40000, @active)", connection);
                foreach (string name in new[] { "zed", "amy" })
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@name", name);
                    command.Parameters.AddWithValue("@level", name == "amy" ? 4 : 1);
                    command.Parameters.AddWithValue("@speech", name.ToUpper());
                    command.Parameters.AddWithValue("@active", name == "amy" ? 1 : 0);
                    command.ExecuteNonQuery();
                }
            }

            User amy = ChatterBotDA.GetUser("amy");
            // The columns map to User fields as follows: speech to spokenName, mins to time, and
            // active 1 to true.
            Assert.Equal(new object[] { "amy", "AMY", 4, 2, 90, 40000, true },
                new object[] { amy.name, amy.spokenName, amy.userLevel, amy.speechLevel, amy.time, amy.score, amy.active });
            Assert.False(ChatterBotDA.GetUser("zed").active);
            Assert.Null(ChatterBotDA.GetUser("nobody"));
            // GetUsers and GerUsers both return zed before amy, while LoadUsersDataView puts amy
            // first.
            Assert.Equal(new[] { 1, 4 }, ChatterBotDA.GetUsers().ConvertAll(u => u.userLevel));
            Assert.Equal(new[] { "zed", "amy" }, ChatterBotDA.GerUsers().ConvertAll(u => u.name));
            DataTable users = ChatterBotDA.LoadUsersDataView();
            Assert.Equal("amy", users.Rows[0]["name"]);
            Assert.Equal("zed", users.Rows[1]["name"]);
        }
    }
}
