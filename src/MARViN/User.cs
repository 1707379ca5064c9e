/*
 * Keeps one process-wide DataStore that maps string keys to User objects in a Hashtable, and
 * defines the User record that the database methods fill. GetInstance creates the store on its
 * first call; AddUser throws on a duplicate key, and GetUser returns null for an unknown one.
 */
using System.Collections;

namespace MARViN
{
    public class DataStore
    {
        static DataStore instance;
        private Hashtable Users = null;

        private DataStore()
        {
            Users = new Hashtable();
        }

        public static DataStore GetInstance()
        {
            if (instance == null)
            {
                instance = new DataStore();
            }

            return instance;
        }

        public void AddUser(string Key, User NewUser)
        {
            Users.Add(Key, NewUser);
        }

        public User GetUser(string Key)
        {

            return (User)Users[Key];

        }
    }

    public class User
    {
        public string name;
        public string spokenName;
        public int userLevel;
        public int speechLevel;
        public int time;
        public int score;
        public bool active;
    }
}
