using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Obnolin.Tests
{
    public class DatabaseTests : ObnolinTest
    {
        [Fact]
        public void TheShippedDatabaseIsCopiedOnFirstStartAndChecked()
        {
            Assert.True(File.Exists(DTSettings.backgroundsDatabase));
            Model.checkDatabase();
            Assert.Equal(0L, Count("from backgrounds where next_id <> 0"));
        }

        [Fact]
        public void AnOlderDatabaseGainsTheNextIdColumn()
        {
            string old = Path.GetTempFileName();
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + old))
            {
                c.Open();
                SQLiteCommand command = c.CreateCommand();
                command.CommandText = "create table backgrounds (id integer primary key, sourceurl text)";
                command.ExecuteNonQuery();
            }
            SQLiteConnection shipped = Model.connection;
            typeof(Model).GetField("c", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new SQLiteConnection("Data Source=" + old));
            try
            {
                Model.checkDatabase();
                Assert.Equal(0L, Count("from backgrounds where next_id <> 0"));
            }
            finally
            {
                typeof(Model).GetField("c", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, shipped);
            }
        }
    }
}
