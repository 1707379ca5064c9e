using System.IO;
using Xunit;

namespace MARViN.Tests
{
    /// <summary>
    /// The calls share one database file in the working directory and one static connection
    /// field, so the database tests run one after another on a file made here once.
    /// </summary>
    public class DatabaseFixture
    {
        public bool Created;

        public DatabaseFixture()
        {
            File.Delete("ChatterBotMaster.sqlite");
            Created = ChatterBotDA.CreateDatabase();
            ChatterBotDA.CreateTables();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
