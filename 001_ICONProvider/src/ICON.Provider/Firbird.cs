/*
 * Runs statements against a Firebird database through FirebirdClient, keeping one FbConnection and
 * an optional FbTransaction that every command and adapter is bound to. Open creates or reopens
 * the connection, BeginTransaction starts a transaction on it, and each Execute method builds a
 * short-lived FbCommand or FbDataAdapter, copies in the name and value of each parameter from a
 * ParameterCollection, runs it and disposes it. Open has to run before anything else, since con
 * stays null until then.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using FirebirdSql.Data.FirebirdClient;
namespace ICON.Provider
{
    class Firbird : ConnectionBase, IConnection
    {
        /// <summary>
        /// Set by BeginTransaction or the Transaction setter and attached to each command; while
        /// null, commands run without an explicit transaction.
        /// </summary>
        public FbTransaction transaction { get; set; }
        /// <summary>
        /// Created on the first Open and reused by later ones; null until then.
        /// </summary>
        FbConnection con;
        internal Firbird(string connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public override void BeginTransaction()
        {
            // Requires con to exist and be open; replaces any transaction held before.
            this.transaction = con.BeginTransaction();
        }
        public override void Commit()
        {
            // Works only after BeginTransaction or a Transaction assignment; otherwise transaction
            // is null and this throws NullReferenceException.
            this.transaction.Commit();
        }
        public override void Rollback()
        {
            // Same precondition as Commit.
            this.transaction.Rollback();
        }
        /// <summary>
        /// A repeated call closes the existing FbConnection and reopens that same object with the
        /// current ConnectionString rather than creating another.
        /// </summary>
        public override void Open()
        {
            if (con != null)
            {
                this.con.Close();
            }
            else
            {
                con = new FbConnection();
            }
            this.con.ConnectionString = this.ConnectionString;
            this.con.Open();
        }
        public override void Close()
        {
            if (this.con != null)
            {
                this.con.Close();
            }
        }
        /// <summary>
        /// The setter casts to FbTransaction, so an SqlTransaction throws InvalidCastException;
        /// null is accepted and clears it.
        /// </summary>
        public override object Transaction
        {
            get
            {
                return this.transaction;
            }
            set
            {
                this.transaction = (FbTransaction)value;
            }
        }
        static FbParameter ToFbParameter(object parameter)
        {
            SqlParameter param = (SqlParameter)parameter;
            return new FbParameter(param.ParameterName, param.Value);
        }
        /// <summary>
        /// The current transaction is assigned before running so the command joins it when one was
        /// begun; the affected-row count from ExecuteNonQuery is discarded.
        /// </summary>
        public override void ExecuteCommand(string SqlCommand)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        /// <summary>
        /// CommandTimeout is in seconds.
        /// </summary>
        public override void ExecuteCommand(string SqlCommand, int timeOut)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        /// <summary>
        /// Fresh FbParameter objects are built on every call, so the same ParameterCollection can
        /// be passed again.
        /// </summary>
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            cmd.Transaction = transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override int ExecuteInsertIdentity(string SqlCommand)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override object ExecuteScalar(string SqlCommand)
        {
            // Starts at 0 but is always overwritten; the result is the first column of the first
            // row, which can be null when no row comes back or DBNull for a database NULL.
            object obj = 0;
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object obj = 0;
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override DataTable ExecuteQuery(string SqlCommand)
        {
            // The adapter's Fill opens con itself when it is closed and closes it again
            // afterwards, but con must already exist from Open.
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, int timeOut)
        {
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            adap.SelectCommand.CommandTimeout = timeOut;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            adap.SelectCommand.CommandTimeout = timeOut;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            // Fill adds one table to the DataSet for each result set the statement returns.
            DataSet ds = new DataSet();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet ds = new DataSet();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(ToFbParameter(Parameters[i]));
            }
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public override DataTable GetSchema(string collectionName)
        {
            // Goes straight to con, so Open must have run first.
            return con.GetSchema(collectionName);
        }
    }
}
