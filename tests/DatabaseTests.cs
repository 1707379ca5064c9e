using Xunit;

namespace MARViN.Tests
{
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
            Assert.True(fixture.Created);
            Assert.False(ChatterBotDA.CreateDatabase());
        }
    }
}
