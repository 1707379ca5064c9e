/*
 * Stores a chatter bot's users, greetings and word-replacement dictionary in one SQLite file, and
 * builds the bot's greeting and day messages from them. CreateDatabase makes the file and
 * CreateTables the schema, and every other method needs both before it can read or write. Each
 * data method opens a fresh connection from strConn, runs one parameterised statement and closes
 * it; most store that connection in the shared static m_dbConnection, while GetUser and GetUsers
 * use a local. LoadDictionary feeds CheckDictionary, which rewrites input text, and
 * GetActiveGreetings feeds randomGreeting. Read methods mostly swallow errors and return what they
 * have, while write methods rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;


using ChatterBotDA;


namespace MARViN
{
    public class ChatterBotDA
    {
        #region Constants
        /// <summary>
        /// Format pattern: four-digit year, two-digit month and day, a space, 24-hour time, then
        /// tenths of a second.
        /// </summary>
        public static string DatabaseDateTimeFormat
        {
            get
            {
                return "yyyyMMdd HH:mm:ss.f";

            }
        }
        #endregion



        /// <summary>
        /// Used only for the existence check and file creation in CreateDatabase; strConn names the
        /// same relative file, so both resolve against the process's current directory.
        /// </summary>
        private static string filename = "ChatterBotMaster.sqlite";
        private static string strConn = "Data Source=ChatterBotMaster.sqlite;Version=3;";
        /// <summary>
        /// Each method that assigns this field replaces it with its own new connection and disposes
        /// that connection when its using block ends.
        /// </summary>
        private static SQLiteConnection m_dbConnection = new SQLiteConnection(strConn);
        protected DataSet ds;
        protected DataTable dt;
        public static SQLiteDataAdapter dAdapter;
        public static DataTable sTable;

        private DataView dv = new DataView();

        /// <summary>
        /// Members count up from zero: Newbie 0, Regular 1, Trusted 2, Editor 3, Admin 4.
        /// </summary>
        public enum UserLevel
        {
            Newbie = 0,
            Regular,
            Trusted,
            Editor,
            Admin
        }

        /// <summary>
        /// Members count up from zero: Mute 0, Restricted 1, Standard 2, All 3.
        /// </summary>
        public enum Speech
        {
            Mute = 0,
            Restricted,
            Standard,
            All
        }

        /// <summary>
        /// Active Time is set aside for greetings, schedules and planned chat
        /// </summary>
        /// <param name="Day"></param>
        /// <returns>Start Time for Active time.</returns>
        public static DateTime GetDayStartTime(DateTime Day)
        {
            return DateTime.Now;

        }

        /// <summary>
        /// Returns true only when this call made the file; an existing file, even one without
        /// tables, gives false. SQLiteConnection.CreateFile writes an empty file, which SQLite
        /// opens as an empty database, so CreateTables has to run before any query.
        /// </summary>
        public static bool CreateDatabase()
        {
            bool _dbCreated = false;

            FileInfo file = new FileInfo(filename);
            if (!file.Exists)
            {
                SQLiteConnection.CreateFile(filename);
                _dbCreated = true;
            }

            return _dbCreated;
        }


        public static bool CreateTables()
        {
            // Creates the user table with its columns, the Users view over it, and the Greetings
            // and Dictionary tables; running it again when they exist makes ExecuteNonQuery throw.
            string SQL = "create table user (name varchar(20), level int)";

            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(SQL, m_dbConnection);
                m_dbConnection.Open();
                command.ExecuteNonQuery();

                // The statements in one CommandText run in order, so the columns exist before the
                // Users view is made; Dictionary.text is the primary key that the insert and
                // replace methods below rely on.
                command.CommandText = "alter table user add column speech varchar(20); " +
                    "alter table user add column speechLevel int; alter table user add column mins int; " +
                    "alter table user add column score int; alter table user add column active int; " +
                    "create view Users as select * from user; " +
                    "create table Greetings (text varchar(255), active int); " +
                    "create table Dictionary (text varchar(255) primary key, speech varchar(255), active int)";
                command.ExecuteNonQuery();

                m_dbConnection.Close();
            }


            return true;
        }

        /// <summary>
        /// Picks one active greeting at random and fills in the [TimeOfDay] token. Example: a
        /// stored "Good [TimeOfDay]!" read at 14:00 becomes "Good afternoon!".
        /// </summary>
        public static string randomGreeting()
        {

            Random rndGen = new Random();
            // An empty list, when no greeting is active or the query fails, gives an empty
            // greeting.
            List<string> lstGreetings = GetActiveGreetings();

            // Next(n) returns 0 to n-1; with an empty list it returns 0, and the Count check below
            // keeps that index from being used.
            int intRand = rndGen.Next(lstGreetings.Count);
            if (intRand == lstGreetings.Count) { intRand--; };
            string _greeting = "";
            if (lstGreetings.Count > 0) { _greeting = lstGreetings[intRand]; }

            if (_greeting.Contains("[TimeOfDay]"))
            {
                _greeting = _greeting.Replace("[TimeOfDay]", ChatterBotDA.GetTimeOfDay());
            }

            return _greeting;

        }

        /// <summary>
        /// Buckets the current local hour: 0 to 11 morning, 12 to 17 afternoon, 18 to 23 evening.
        /// Example: 17:59 has Hour 17, passes the first test but not the second, and gives
        /// afternoon.
        /// </summary>
        public static string GetTimeOfDay()
        {
            string _timeOfDay = "morning";
            DateTime now = DateTime.Now;

            if (now.Hour > 11) { _timeOfDay = "afternoon"; }
            if (now.Hour > 17) { _timeOfDay = "evening"; }
            return _timeOfDay;
        }

        /// <summary>
        /// True when at least one Greetings row has exactly this text, whatever its active flag.
        /// Any error, such as a missing table or file, is swallowed, so the caller sees the same
        /// false for an absent row and for a failed query.
        /// </summary>
        public static bool CheckGreetingDatabase(string checkText)
        {
            bool checkResult = false;

            string checkSQL = "SELECT * FROM Greetings WHERE text = @text";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(checkSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", checkText);
                try
                {
                    m_dbConnection.Open();
                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {
                        checkResult = true;
                    }
                }
                catch
                {
                    //Eat error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Same check against the Dictionary table, where text is the primary key so at most one
        /// row matches. SQLite's = compares ordinary text case-sensitively, while LoadDictionary
        /// lower-cases its keys.
        /// </summary>
        public static bool CheckDictionaryDatabase(string checkText)
        {
            bool checkResult = false;

            string checkSQL = "SELECT * FROM Dictionary WHERE text = @text";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(checkSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", checkText);
                try
                {

                    m_dbConnection.Open();
                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {
                        checkResult = true;
                    }
                }
                catch
                {
                    //Eat error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Adds a row with active stored as 1 or 0. Returns true on success; any failure, such as
        /// text that already exists, is rethrown as a new Exception carrying only the message.
        /// </summary>
        public static bool AddToDictionaryDatabase(string newText, string newSpeech, bool active)
        {
            bool result = false;

            int activeValue = 1;
            if (!active) { activeValue = 0; }

            // Plain INSERT: text is the table's primary key, so adding the same text twice throws.
            string insertSQL = "INSERT INTO Dictionary (text, speech, active)  VALUES (@text, @speech, @active)";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(insertSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", newText);
                command.Parameters.AddWithValue("@speech", newSpeech);
                // The flag is bound as the string "1" or "0"; the int column's integer affinity
                // stores it as a number, and the read queries' active = '1' is converted the same
                // way before comparing.
                command.Parameters.AddWithValue("@active", activeValue.ToString());
                try
                {
                    m_dbConnection.Open();
                    command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                finally
                {
                    m_dbConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the row whether or not the text exists: REPLACE deletes the conflicting row and
        /// inserts the new one, so speech and active both take the given values. Errors rethrow as
        /// in the insert.
        /// </summary>
        public static bool UpdateToDictionaryDatabase(string newText, string newSpeech, bool active)
        {
            bool result = false;

            int activeValue = 1;
            if (!active) { activeValue = 0; }

            // SQLite REPLACE removes a row only when a unique or primary key constraint conflicts;
            // text is the key, so this replaces the row with the same text.
            string insertSQL = "REPLACE INTO Dictionary (text, speech, active)  VALUES (@text, @speech, @active)";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(insertSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", newText);
                command.Parameters.AddWithValue("@speech", newSpeech);
                command.Parameters.AddWithValue("@active", activeValue.ToString());
                try
                {
                    m_dbConnection.Open();
                    command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Greetings has no key, so adding the same text twice gives two rows; that text is then
        /// picked twice as often in randomGreeting, and one DeleteFromGeetings call removes both.
        /// </summary>
        public static bool AddToGeetings(string newText, bool active)
        {
            bool result = false;
            int activeValue = 1;
            if (!active) { activeValue = 0; }
            string insertSQL = "INSERT INTO Greetings (text, active)  VALUES (@text, @active)";

            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(insertSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", newText);
                command.Parameters.AddWithValue("@active", activeValue.ToString());
                try
                {
                    m_dbConnection.Open();
                    command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true whenever the statement ran, also when no row had that text; failures
        /// rethrow as a new Exception with only the message.
        /// </summary>
        public static bool DeleteFromDictionary(string delText)
        {
            bool result = false;

            string deleteSQL = "DELETE FROM Dictionary WHERE text = @text";

            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(deleteSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", delText);
                try
                {

                    m_dbConnection.Open();
                    command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Removes every Greetings row with this exact text, since that table allows duplicates;
        /// returns true even when none matched.
        /// </summary>
        public static bool DeleteFromGeetings(string delText)
        {
            bool result = false;

            string deleteSQL = "DELETE FROM Greetings WHERE text = @text";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(deleteSQL, m_dbConnection);
                command.Parameters.AddWithValue("@text", delText);
                try
                {

                    m_dbConnection.Open();
                    command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// Replaces a given statement using a Dictionary in one pass.
        /// </summary>
        /// <param name="stringToCheck"></param>
        /// <param name="stringDic"></param>
        /// <returns></returns>
        public static string CheckDictionary(string stringToCheck, Dictionary<string, string> stringDic)
        {


            // Lower-cases the input, then applies each pair's Replace in the dictionary's
            // enumeration order, each on the previous result, so one replacement's output can be
            // rewritten by a later key. Keys from LoadDictionary are already lower-case and so
            // match the lowered text.
            string ret = stringDic.Aggregate(stringToCheck.ToLower(),
                                        (result, s) => result.Replace(s.Key, s.Value));

            // A second lower-casing covers capitals brought in by the values, then every "cmdr",
            // even inside a longer word, is widened with spaces. Example: "Hi Cmdr" with no
            // matching keys becomes "hi cmdr" and then "hi  commander ", with two spaces before
            // and one after.
            ret = ret.ToLower().Replace("cmdr", " commander ");

            return ret;
        }

        /// <summary>
        /// Returns the whole Dictionary table, every column and both active states; any error is
        /// swallowed and yields the table as far as it was filled, possibly empty.
        /// </summary>
        public static DataTable LoadDictionaryDataView()
        {

            DataTable dt = new DataTable();
            string _readSQL = "SELECT * FROM Dictionary";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                try
                {
                    m_dbConnection.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_readSQL, m_dbConnection);
                    SQLiteDataAdapter da = new SQLiteDataAdapter();
                    da.SelectCommand = cmd;
                    da.Fill(dt);
                }
                catch
                {
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return dt;
        }

        /// <summary>
        /// Same as LoadDictionaryDataView for the Greetings table, inactive rows included.
        /// </summary>
        public static DataTable LoadGeetingsDataView()
        {

            DataTable dt = new DataTable();
            string _readSQL = "SELECT * FROM Greetings";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                try
                {
                    m_dbConnection.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_readSQL, m_dbConnection);
                    SQLiteDataAdapter da = new SQLiteDataAdapter();
                    da.SelectCommand = cmd;
                    da.Fill(dt);
                }
                catch
                {
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return dt;
        }

        /// <summary>
        /// Rows come sorted by name; errors leave the returned table empty or partly filled.
        /// </summary>
        public static DataTable LoadUsersDataView()
        {

            DataTable dt = new DataTable();
            // Reads the Users view over the user table that the user methods below read.
            string _readSQL = "SELECT * FROM Users ORDER BY name";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                try
                {
                    m_dbConnection.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_readSQL, m_dbConnection);
                    SQLiteDataAdapter da = new SQLiteDataAdapter();
                    da.SelectCommand = cmd;
                    da.Fill(dt);
                }
                catch
                {
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads only name, speech and level for each user row, leaving the other User fields at
        /// their defaults. The direct casts need the exact boxed types; a failed cast or a null
        /// column ends the loop and returns the users read so far.
        /// </summary>
        public static List<User> GerUsers()
        {
            List<User> _userData = new List<User>();
            string _readSQL = "SELECT * FROM user";
            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(_readSQL, m_dbConnection);
                try
                {
                    m_dbConnection.Open();

                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {
                        User _user = new User();
                        _user.name = (string)r["name"];
                        _user.spokenName = (string)r["speech"];
                        _user.userLevel = (int)r["level"];
                        _userData.Add(_user);
                    }
                }
                catch
                {
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return _userData;

        }

        /// <summary>
        /// Returns the last matching row as a full User, or null when nothing matches or any read
        /// or cast fails. The using declares a local connection, so the static field is left
        /// untouched.
        /// </summary>
        public static User GetUser(string userName)
        {
            User _userData = null;
            string _readSQL = "SELECT * FROM user WHERE name = @name";
            using (SQLiteConnection m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(_readSQL, m_dbConnection);
                command.Parameters.AddWithValue("@name", userName);
                try
                {
                    m_dbConnection.Open();

                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {

                        _userData = new User();
                        _userData.name = (string)r["name"];
                        _userData.spokenName = (string)r["speech"];
                        _userData.userLevel = (int)r["level"];
                        _userData.speechLevel = (int)r["speechLevel"];
                        _userData.time = (int)r["mins"];
                        _userData.score = (int)r["score"];
                        _userData.active = false;
                        // A stored active of 1 maps to true; any other value, 0 included, stays
                        // false.
                        if ((int)r["active"] == 1) { _userData.active = true; };
                    }
                }
                catch
                {
                    _userData = null;
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return _userData;
        }

        /// <summary>
        /// Reads every column of every user. Convert accepts whichever numeric or string type the
        /// provider returns, where the casts in GerUsers and GetUser need an exact match; a null
        /// text column becomes an empty string, while a null number throws and ends the loop with
        /// the users read so far.
        /// </summary>
        public static List<User> GetUsers()
        {
            List<User> _userData = new List<User>();
            string _readSQL = "SELECT * FROM user";
            using (SQLiteConnection m_dbConnection = new SQLiteConnection(strConn))
            {

                SQLiteCommand command = new SQLiteCommand(_readSQL, m_dbConnection);
                try
                {

                    m_dbConnection.Open();

                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {

                        User user = new User();
                        user.name = Convert.ToString(r["name"]);
                        user.spokenName = Convert.ToString(r["speech"]);
                        user.userLevel = Convert.ToInt16(r["level"]);
                        user.speechLevel = Convert.ToInt16(r["speechLevel"]);
                        user.time = Convert.ToInt32(r["mins"]);
                        user.score = Convert.ToInt32(r["score"]);
                        int active = Convert.ToInt16(r["active"]);
                        user.active = false;
                        if (active == 1) { user.active = true; };
                        _userData.Add(user);
                    }
                }
                catch
                {
                    //Eat Error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }

            return _userData;
        }


        /// <summary>
        /// Builds the lookup that CheckDictionary uses from active rows, keyed by lower-cased text.
        /// Unlike the other readers it has no try around the query, so a failure to open or read
        /// reaches the caller.
        /// </summary>
        public static Dictionary<string, string> LoadDictionary()
        {

            Dictionary<string, string> _DictionaryData = new Dictionary<string, string>();
            string _readSQL = "SELECT * FROM Dictionary WHERE active = '1'";

            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(_readSQL, m_dbConnection);
                m_dbConnection.Open();

                SQLiteDataReader r = command.ExecuteReader();
                while (r.Read())
                {
                    string _text = (string)r["text"];
                    string _Speech = (string)r["speech"];
                    try
                    {
                        // Two texts that differ only in case share one lower-cased key; Add throws
                        // for the second, the catch skips it, and the first row read wins.
                        _DictionaryData.Add(_text.ToLower(), _Speech);
                    }
                    catch { /*Eat error*/ }

                }
                m_dbConnection.Close();
            }
            return _DictionaryData;

        }

        /// <summary>
        /// Writes each entry through UpdateToDictionaryDatabase, one connection per entry and no
        /// enclosing transaction. Returns the last write's result, false for an empty dictionary; a
        /// failing write throws and stops the loop, with earlier entries already saved.
        /// </summary>
        public static bool UpdateDatabaseFromDictionary(Dictionary<string, string> dic)
        {
            bool _result = false;

            // The entries came from active rows, so each is written back as active.
            foreach (KeyValuePair<string, string> entry in dic)
            {
                _result = UpdateToDictionaryDatabase(entry.Key, entry.Value, true);
            }

            return _result;
        }

        /// <summary>
        /// Sets key to value, adding the entry when the key is absent and overwriting it otherwise.
        /// </summary>
        public static void AddOrUpdateDictionary(Dictionary<string, string> dic, string key, string value)
        {
            string oldValue;

            if (dic.TryGetValue(key, out oldValue))
            {
                dic[key] = value;
            }
            else
            {
                dic.Add(key, value);
            }
        }

        /// <summary>
        /// Gives the enum name, such as Monday, which does not depend on the current culture.
        /// </summary>
        public static string GetDayOfTheWeek()
        {
            return DateTime.Now.DayOfWeek.ToString();
        }

        /// <summary>
        /// Builds a remark about the day; on a Thursday the fixed Thursday line is returned
        /// whatever the selection.
        /// </summary>
        public static string DayMessage(int selection)
        {
            string _message = "";


            if (DateTime.Now.DayOfWeek == DayOfWeek.Thursday)
            {
                _message = "Hello Thursday, my almost Friday friend";
            }
            else
            {


                // Zero asks for a random pick from 0 to 3, each mapped below, since Next(4) never
                // returns 4. Example: on a Monday, 2 gives "Aren't Mondays boring!".
                if (selection == 0) //Random Selection.
                {
                    Random rndGen = new Random();
                    selection = rndGen.Next(4);
                }
                switch (selection)
                {
                    case (1):
                        _message = "I always find " + GetDayOfTheWeek() + "s so exciting!";
                        break;
                    case (2):
                        _message = "Aren't " + GetDayOfTheWeek() + "s boring!";
                        break;
                    case (3):
                        _message = "Happy " + GetDayOfTheWeek() + " everyone!";
                        break;
                    case (0):
                        _message = "Good " + GetTimeOfDay() + " everyone";
                        break;



                    // Values outside 0 to 3, negative ones included, give an empty message.
                    default:
                        _message = "";
                        break;
                }
            }
            return _message;
        }


        /// <summary>
        /// Lists active greeting texts in the order SQLite returns them. Errors are swallowed, and
        /// a null text makes the cast throw, ending the read with the texts collected so far.
        /// </summary>
        public static List<string> GetActiveGreetings()
        {
            List<string> _GreetingData = new List<string>();
            string readSQL = "SELECT * FROM Greetings WHERE active = '1'";

            using (m_dbConnection = new SQLiteConnection(strConn))
            {
                SQLiteCommand command = new SQLiteCommand(readSQL, m_dbConnection);
                try
                {
                    m_dbConnection.Open();

                    SQLiteDataReader r = command.ExecuteReader();
                    while (r.Read())
                    {

                        _GreetingData.Add((string)r["text"]);
                    }
                }
                catch
                {
                    //Eat error
                }
                finally
                {
                    m_dbConnection.Close();
                }
            }
            return _GreetingData;
        }

        /// <summary>
        /// Active Time is set aside for greetings, schedules and planned chat
        /// </summary>
        /// <param name="Day"></param>
        /// <returns>End Time for Active time.</returns>
        public static DateTime GetDayEndTime(DateTime Day)
        {
            return DateTime.Now;

        }
    }
}
