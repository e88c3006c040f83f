/*
 * Runs the Connection class against an embedded Firebird database that a class fixture creates in
 * a fresh temporary folder. Every test in the class shares that one file, so each creates its own
 * differently named table. The tests cover commands, queries, data sets and scalars with and
 * without parameters and timeouts, commit and rollback, schema listing and the error for a missing
 * file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using ICON.Provider;
using Xunit;

namespace ICON.Tests
{
    public class FirbirdDatabase : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps separate runs from sharing a folder.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "icon-fb-" + Guid.NewGuid().ToString("N"));
        public string File { get { return Path.Combine(Folder, "test.fdb"); } }

        public FirbirdDatabase()
        {
            Directory.CreateDirectory(Folder);
            // ServerType=1 selects the embedded server, so no Firebird service has to run; the
            // file exists before any test opens it.
            FbConnection.CreateDatabase("User=SYSDBA;Password=masterkey;Database=" + File + ";ServerType=1");
        }

        public Connection Open()
        {
            // An empty server name with a file path opens the embedded database.
            var connection = new Connection(Connection.eProviderType.Firbird, "", File, "SYSDBA", "masterkey");
            connection.Open();
            return connection;
        }

        public void Dispose()
        {
            // Pooled connections keep the file open, so pools are cleared before the folder and
            // the file in it are deleted.
            FbConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }

    public class FirbirdTests : IClassFixture<FirbirdDatabase>
    {
        readonly FirbirdDatabase database;

        /// <summary>
        /// xUnit builds the fixture once and passes the same instance to every test of the class.
        /// </summary>
        public FirbirdTests(FirbirdDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void CommandsQueriesAndScalar()
        {
            using (var connection = database.Open())
            {
                connection.ExecuteCommand("create table items (id integer not null, name varchar(50), amount numeric(10,2), due timestamp)");
                connection.ExecuteCommand("insert into items (id, name, amount) values (1, 'pen', 12.50)");
                connection.ExecuteCommand("insert into items values (@id, @name, @amount, @due)",
                    Parameters.Of("@id", 2, "@name", "book", "@amount", 99.75m, "@due", new DateTime(2026, 12, 10, 14, 30, 0)));
                // DBNull.Value stores a SQL null, and the final argument is the command timeout in
                // seconds.
                connection.ExecuteCommand("insert into items (id, name) values (@id, @name)", Parameters.Of("@id", 3, "@name", DBNull.Value), 30);
                connection.ExecuteCommand("update items set amount = 1 where id = 3", 30);

                DataTable all = connection.ExecuteQuery("select id, name, amount, due from items order by id");
                Assert.Equal(3, all.Rows.Count);
                Assert.Equal("pen", all.Rows[0]["name"]);
                Assert.Equal(99.75m, all.Rows[1]["amount"]);
                Assert.Equal(new DateTime(2026, 12, 10, 14, 30, 0), all.Rows[1]["due"]);
                Assert.Equal(DBNull.Value, all.Rows[2]["name"]);

                Assert.Equal(2, connection.ExecuteQuery("select id from items where amount > 1", 30).Rows.Count);
                Assert.Equal("book", connection.ExecuteQuery("select name from items where id = @id", Parameters.Of("@id", 2)).Rows[0][0]);
                Assert.Equal(1m, connection.ExecuteQuery("select amount from items where id = @id", Parameters.Of("@id", 3), 30).Rows[0][0]);

                DataSet set = connection.ExecuteDataSetQuery("select id from items");
                Assert.Equal(3, set.Tables[0].Rows.Count);
                Assert.Single(connection.ExecuteDataSetQuery("select id from items where name = @name", Parameters.Of("@name", "pen")).Tables[0].Rows);

                // 12.50 + 99.75 + 1 = 113.25, the update having set row 3's amount to 1.
                Assert.Equal(113.25m, connection.ExecuteScalar("select sum(amount) from items"));
                // Firebird's count is a 64-bit integer, hence the long.
                Assert.Equal(2L, connection.ExecuteScalar("select count(*) from items where id > @id", Parameters.Of("@id", 1)));
            }
        }

        [Fact]
        public void CommitKeepsAndRollbackDiscards()
        {
            using (var connection = database.Open())
            {
                connection.ExecuteCommand("create table moves (id integer)");
                // No transaction exists until BeginTransaction is called.
                Assert.Null(connection.Transaction);

                connection.BeginTransaction();
                Assert.IsType<FbTransaction>(connection.Transaction);
                connection.ExecuteCommand("insert into moves values (1)");
                connection.Commit();

                connection.BeginTransaction();
                connection.ExecuteCommand("insert into moves values (@id)", Parameters.Of("@id", 2));
                connection.Rollback();

                // Clearing the transaction leaves later commands outside it; only the committed
                // row 1 is counted.
                connection.SetTransaction((FbTransaction)null);
                Assert.Null(connection.Transaction);
                Assert.Equal(1L, connection.ExecuteScalar("select count(*) from moves"));
            }
        }

        [Fact]
        public void GetSchemaListsTheTables()
        {
            using (var connection = database.Open())
            {
                connection.ExecuteCommand("create table schema_probe (id integer)");

                DataTable tables = connection.GetSchema("Tables");
                // Firebird stores unquoted names in upper case, so the table is listed as
                // SCHEMA_PROBE.
                Assert.Contains(tables.Rows.Cast<DataRow>(), row => (string)row["TABLE_NAME"] == "SCHEMA_PROBE");
            }
        }

        [Fact]
        public void OpeningAMissingDatabaseFileRaisesFbException()
        {
            var connection = new Connection(Connection.eProviderType.Firbird, "", Path.Combine(database.Folder, "missing.fdb"), "SYSDBA", "masterkey");

            // Constructing the Connection doesn't touch the file; the error comes from Open.
            Assert.Throws<FbException>(() => connection.Open());
        }
    }
}
