/*
 * Runs a round trip against the database named on the command line. It creates a table, inserts
 * one row through named parameters and one through literals built by Convert.ToDataTypeSQL, and
 * prints each row as column and value pairs. It then prints the sum of the prices with its
 * money-string form and drops the table. For Firebird, the server and database arguments are
 * joined into one file path, and that file is created when it does not exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using ICON.Provider;
using Convert = ICON.Utilities.Convert;

namespace ICON.Example
{
    // Usage: Example <SQLServer|Oracle|MySQL|Firbird> <server> <database> <user> <password>
    class Program
    {
        static void Main(string[] args)
        {
            // Enum.Parse is case-sensitive, so args[0] must match an enum name exactly or an
            // ArgumentException is thrown; fewer than five arguments throw
            // IndexOutOfRangeException.
            var providerType = (Connection.eProviderType)Enum.Parse(typeof(Connection.eProviderType), args[0]);
            if (providerType == Connection.eProviderType.Firbird && !System.IO.File.Exists(args[1] + args[2]))
            {
                // Firebird embedded opens a database file: make it on the first run.
                FbConnection.CreateDatabase("User=" + args[3] + ";Password=" + args[4] + ";Database=" + args[1] + args[2] + ";ServerType=1");
            }

            // A UTF8Encoding built with false writes no byte-order mark at the start of the
            // output.
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);

            using (var connection = new Connection(providerType, args[1], args[2], args[3], args[4]))
            {
                connection.Open();
                connection.ExecuteCommand("create table example_items (id integer, name varchar(50), price decimal(10,2))");

                var parameters = new ParameterCollection();
                parameters.AddWithValue("@id", 1);
                parameters.AddWithValue("@name", "Pen");
                parameters.AddWithValue("@price", 12.50m);
                connection.ExecuteCommand("insert into example_items (id, name, price) values (@id, @name, @price)", parameters);
                // The name holds an apostrophe, so this insert depends on how ToDataTypeSQL quotes
                // a varchar literal.
                connection.ExecuteCommand("insert into example_items (id, name, price) values (2, "
                    + Convert.ToDataTypeSQL("varchar", "Teacher's book") + ", " + Convert.ToDataTypeSQL("decimal", "1250.75") + ")");

                DataTable items = connection.ExecuteQuery("select id, name, price from example_items order by id");
                foreach (Dictionary<string, object> row in Convert.ConvertRowToClass(items))
                {
                    Console.WriteLine(string.Join(", ", row.Select(column => column.Key + " = " + column.Value)));
                }
                // The scalar comes back as object, whatever numeric type the provider gives, and
                // System.Convert.ToDecimal turns it into a decimal.
                decimal total = System.Convert.ToDecimal(connection.ExecuteScalar("select sum(price) from example_items"));
                Console.WriteLine("Total " + total + ": " + Convert.GetMoneyString(total));

                // Dropping the table lets the next run's create statement succeed.
                connection.ExecuteCommand("drop table example_items");
            }
        }
    }
}
