/*
 * Runs the Connection class against a server reached through the SqlClient provider, using its
 * three constructor forms: a full connection string, server with database and login, and a
 * provider type in front of those. The tests cover commands, queries, multi-table data sets,
 * scalars, identity inserts, transactions, schema listing, the login error and the Oracle and
 * MySQL provider types. Each test drops and recreates its own table, so runs start clean and tests
 * share no rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ICON.Provider;
using Xunit;

namespace ICON.Tests
{
    // Against the SQL Server stand-in (stubs/SqlServer), which hands the SQL on to MariaDB: the SQL here is MariaDB's.
    public class SqlServerTests
    {
        /// <summary>
        /// The ICON_SQLSERVER environment variable overrides the address; SqlClient takes the port
        /// after a comma.
        /// </summary>
        static readonly string Server = Environment.GetEnvironmentVariable("ICON_SQLSERVER") ?? "127.0.0.1,1433";

        [Fact]
        public void CommandsQueriesAndScalar()
        {
            // This form takes a complete connection string.
            using (var connection = new Connection("Data Source=" + Server + ";Initial Catalog=icon;User ID=icon;password=icon"))
            {
                connection.Open();
                connection.ExecuteCommand("drop table if exists sql_items");
                // The trailing 30 is the command timeout in seconds.
                connection.ExecuteCommand("create table sql_items (id int, name varchar(50), amount decimal(10,2), due datetime)", 30);
                connection.ExecuteCommand("insert into sql_items values (1, 'pen', 12.50, null)");
                // The quote inside the parameter value needs no escaping and reads back unchanged.
                connection.ExecuteCommand("insert into sql_items values (@id, @name, @amount, @due)",
                    Parameters.Of("@id", 2, "@name", "O'Neil", "@amount", 99.75m, "@due", new DateTime(2026, 12, 10, 14, 30, 0)));
                connection.ExecuteCommand("insert into sql_items values (@id, @name, null, null)", Parameters.Of("@id", 3, "@name", DBNull.Value), 30);

                DataTable all = connection.ExecuteQuery("select id, name, amount, due from sql_items order by id");
                Assert.Equal(3, all.Rows.Count);
                Assert.Equal("O'Neil", all.Rows[1]["name"]);
                Assert.Equal(99.75m, all.Rows[1]["amount"]);
                Assert.Equal(new DateTime(2026, 12, 10, 14, 30, 0), all.Rows[1]["due"]);
                Assert.Equal(DBNull.Value, all.Rows[2]["name"]);

                // Only row 2's 99.75 passes the filter; row 1 has 12.50 and row 3 a null amount.
                Assert.Single(connection.ExecuteQuery("select id from sql_items where amount > 50", 30).Rows);
                Assert.Equal("pen", connection.ExecuteQuery("select name from sql_items where id = @id", Parameters.Of("@id", 1)).Rows[0][0]);
                Assert.Equal(2, connection.ExecuteQuery("select id from sql_items where id < @id", Parameters.Of("@id", 3), 30).Rows.Count);

                // Two statements in one batch fill two tables of the DataSet, in order.
                DataSet set = connection.ExecuteDataSetQuery("select id from sql_items; select name from sql_items where id = 1");
                Assert.Equal(2, set.Tables.Count);
                Assert.Equal(3, set.Tables[0].Rows.Count);
                Assert.Equal("pen", set.Tables[1].Rows[0][0]);
                Assert.Single(connection.ExecuteDataSetQuery("select id from sql_items where name = @name", Parameters.Of("@name", "pen")).Tables[0].Rows);

                // Sum skips row 3's null amount: 12.50 + 99.75 = 112.25.
                Assert.Equal(112.25m, connection.ExecuteScalar("select sum(amount) from sql_items"));
                // System.Convert.ToInt32 keeps the assertion independent of which integer type the
                // scalar comes back as.
                Assert.Equal(2, System.Convert.ToInt32(connection.ExecuteScalar("select count(*) from sql_items where id > @id", Parameters.Of("@id", 1))));
            }
        }

        [Fact]
        public void InsertIdentityReturnsTheNewRowsId()
        {
            // This form takes server, database, user and password, with no provider type.
            using (var connection = new Connection(Server, "icon", "icon", "icon"))
            {
                connection.Open();
                connection.ExecuteCommand("drop table if exists sql_numbered");
                connection.ExecuteCommand("create table sql_numbered (id int auto_increment primary key, name varchar(50))");

                // Each call returns the id just generated, 1 and then 2 for the newly created
                // table.
                Assert.Equal(1, connection.ExecuteInsertIdentity("insert into sql_numbered (name) values ('first')"));
                Assert.Equal(2, connection.ExecuteInsertIdentity("insert into sql_numbered (name) values (@name)", Parameters.Of("@name", "second")));
            }
        }

        [Fact]
        public void CommitKeepsAndRollbackDiscards()
        {
            using (var connection = new Connection(Connection.eProviderType.SQLServer, Server, "icon", "icon", "icon"))
            {
                connection.Open();
                connection.ExecuteCommand("drop table if exists sql_moves");
                // engine=InnoDB gives the table transaction support, which the rollback needs.
                connection.ExecuteCommand("create table sql_moves (id int) engine=InnoDB");

                connection.BeginTransaction();
                Assert.IsType<SqlTransaction>(connection.Transaction);
                connection.ExecuteCommand("insert into sql_moves values (1)");
                connection.Commit();

                connection.BeginTransaction();
                connection.ExecuteCommand("insert into sql_moves values (@id)", Parameters.Of("@id", 2));
                // The uncommitted row is already visible on the same connection before the
                // rollback.
                Assert.Equal(2, connection.ExecuteQuery("select id from sql_moves").Rows.Count);
                connection.Rollback();

                // Only the committed row survives the rollback.
                Assert.Equal(1, System.Convert.ToInt32(connection.ExecuteScalar("select count(*) from sql_moves")));
            }
        }

        [Fact]
        public void GetSchemaListsTheTables()
        {
            using (var connection = new Connection(Connection.eProviderType.SQLServer, Server, "icon", "icon", "icon"))
            {
                connection.Open();
                // if not exists keeps reruns from failing on the table an earlier run left behind.
                connection.ExecuteCommand("create table if not exists sql_schema_probe (id int)");

                DataTable tables = connection.GetSchema("Tables");
                Assert.Contains(tables.Rows.Cast<DataRow>(), row => (string)row["TABLE_NAME"] == "sql_schema_probe");
            }
        }

        [Fact]
        public void AWrongPasswordRaisesSqlException()
        {
            // Constructing doesn't connect; Open raises the login failure.
            var connection = new Connection(Server, "icon", "icon", "not the password");

            var error = Assert.Throws<SqlException>(() => connection.Open());
            Assert.Contains("Login failed for user 'icon'", error.Message);
        }

        [Theory]
        [InlineData(Connection.eProviderType.Oracle)]
        [InlineData(Connection.eProviderType.MySQL)]
        public void OracleAndMySQLProvidersReachTheServer(Connection.eProviderType providerType)
        {
            // Each provider type gets its own table, sql_oracle or sql_mysql.
            string table = "sql_" + providerType.ToString().ToLower();
            using (var connection = new Connection(providerType, Server, "icon", "icon", "icon"))
            {
                connection.Open();
                connection.ExecuteCommand("drop table if exists " + table);
                connection.ExecuteCommand("create table " + table + " (id int, name varchar(50))");
                connection.ExecuteCommand("insert into " + table + " values (@id, @name)", Parameters.Of("@id", 1, "@name", "kept"));

                connection.BeginTransaction();
                // For both provider types the transaction is a SqlTransaction.
                Assert.IsType<SqlTransaction>(connection.Transaction);
                connection.ExecuteCommand("insert into " + table + " values (2, 'discarded')");
                connection.Rollback();

                Assert.Equal("kept", connection.ExecuteQuery("select name from " + table + " where id = @id", Parameters.Of("@id", 1), 30).Rows[0][0]);
                // The rolled-back row 2 is gone, leaving one row.
                Assert.Single(connection.ExecuteQuery("select id from " + table, 30).Rows);
                Assert.Contains(connection.GetSchema("Tables").Rows.Cast<DataRow>(), row => (string)row["TABLE_NAME"] == table);
            }
        }
    }
}
