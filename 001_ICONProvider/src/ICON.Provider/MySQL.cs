/*
 * Runs SQL over one SqlConnection held in a field, with an optional SqlTransaction that every
 * command and adapter picks up. Callers construct it with a connection string and call Open. They
 * may then wrap work in BeginTransaction followed by Commit or Rollback. Each Execute method
 * builds a fresh SqlCommand or SqlDataAdapter, copies in the parameters and timeout, runs it and
 * disposes it. Results come back as nothing, an int key, a raw scalar, a DataTable or a DataSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ICON.Provider
{
    internal class MySQL : ConnectionBase, IConnection
    {
        /// <summary>
        /// Null until Open runs, then reused across later reopens, so BeginTransaction, GetSchema
        /// and the Execute methods all need Open first.
        /// </summary>
        private SqlConnection con;
        /// <summary>
        /// Null until BeginTransaction runs; while it is null, commands run outside any
        /// transaction, and nothing here clears it after Commit or Rollback.
        /// </summary>
        public SqlTransaction transaction { get; set; }

        /// <summary>
        /// Only stores the connection string; no connection is made until Open.
        /// </summary>
        internal MySQL(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public override void BeginTransaction()
        {
            this.transaction = con.BeginTransaction();
        }

        public override void Commit()
        {
            // Needs a prior BeginTransaction, since transaction is used directly and is null
            // otherwise.
            this.transaction.Commit();

        }

        public override void Rollback()
        {
            this.transaction.Rollback();
        }

        public override void Open()
        {
            // An existing connection is closed first because SqlConnection accepts a new
            // ConnectionString only while closed, so reopening picks up any change made since the
            // last Open.
            if (con != null)
            {
                con.Close();
            }
            else
            {
                con = new SqlConnection();
            }
            con.ConnectionString = this.ConnectionString;
            con.Open();
        }

        public override void Close()
        {
            if (con != null)
            {
                con.Close();
            }
        }

        /// <summary>
        /// Exposes the transaction as object for the base type; the setter casts, so a value that
        /// is neither a SqlTransaction nor null throws InvalidCastException.
        /// </summary>
        public override object Transaction
        {
            get
            {
                return this.transaction;
            }
            set
            {
                this.transaction = (SqlTransaction)value;
            }
        }

        public override void ExecuteCommand(string SqlCommand)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            // Setting Transaction on every command matters: SqlClient rejects a command on a
            // connection with a pending local transaction unless the command is enlisted in it.
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public override void ExecuteCommand(string SqlCommand, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = transaction;
            // CommandTimeout is in seconds; 0 means wait with no limit.
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            // Each entry of Parameters is added in order; passing null for Parameters fails on
            // Count.
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public override int ExecuteInsertIdentity(string SqlCommand)
        {
            int value = 0;
            // Appending SCOPE_IDENTITY makes the same batch return the identity generated by this
            // insert in this scope; for example, an insert that creates row 42 yields 42.
            SqlCommand += "; SELECT SCOPE_IDENTITY()";
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = transaction;
            // ExecuteScalar takes the first column of the first row of the first result set, which
            // is the SCOPE_IDENTITY value when the caller's statement returns no rows of its own.
            // If no identity was generated that value is DBNull and Convert.ToInt32 throws, and a
            // key above int.MaxValue throws OverflowException.
            value = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return value;
        }

        public override int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int value = 0;
            SqlCommand += "; SELECT SCOPE_IDENTITY()";
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }

            value = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return value;
        }

        public override object ExecuteScalar(string SqlCommand)
        {
            // The initial 0 is always replaced; the result is null when the query returns no rows
            // and DBNull when the first column holds NULL.
            object value = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = transaction;
            value = cmd.ExecuteScalar();
            cmd.Dispose();
            return value;
        }

        public override object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object value = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            value = cmd.ExecuteScalar();
            cmd.Dispose();
            return value;
        }

        public override DataTable ExecuteQuery(string SqlCommand)
        {
            DataTable output = new DataTable();
            // The adapter builds its SelectCommand from the text and con; Fill opens a closed
            // connection itself and closes it again afterwards, but leaves an open one open.
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            // The transaction goes on SelectCommand for the same enlistment reason as in
            // ExecuteCommand, because that is the command Fill runs.
            ada.SelectCommand.Transaction = transaction;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable output = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                ada.SelectCommand.Parameters.Add(Parameters[i]);
            }
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataTable ExecuteQuery(string SqlCommand, int timeOut)
        {
            DataTable output = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = transaction;
            ada.SelectCommand.CommandTimeout = timeOut;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            DataTable output = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                ada.SelectCommand.Parameters.Add(Parameters[i]);
            }
            // The timeout must be set on SelectCommand, since the adapter itself has none.
            ada.SelectCommand.CommandTimeout = timeOut;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            DataSet output = new DataSet();
            // Filling a DataSet adds one table per result set, named Table, Table1 and so on, so a
            // multi-statement batch keeps every result.
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = transaction;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet output = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                ada.SelectCommand.Parameters.Add(Parameters[i]);
            }
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public override DataTable GetSchema(string collectionName)
        {
            // Passes straight to SqlConnection.GetSchema, which needs the connection that Open
            // created to be open.
            return con.GetSchema(collectionName);
        }
    }
}
