/*
 * Runs statements against SQL Server through System.Data.SqlClient, holding one SqlConnection and
 * an optional SqlTransaction that every command and adapter is bound to. Open creates or reopens
 * the connection, BeginTransaction starts a local transaction on it, and each Execute method
 * builds a short-lived SqlCommand or SqlDataAdapter, adds the SqlParameter objects from a
 * ParameterCollection, runs it and disposes it. Nothing works before Open, since con stays null
 * until then.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ICON.Provider
{
    class SQL : ConnectionBase, IConnection
    {
        /// <summary>
        /// Set by BeginTransaction or the Transaction setter and attached to every command; null
        /// means no explicit transaction.
        /// </summary>
        public SqlTransaction transaction { get; set; }
        /// <summary>
        /// Created by the first Open and kept for the life of this object.
        /// </summary>
        SqlConnection con;
        internal SQL(string connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public override void BeginTransaction()
        {
            // Needs con open; a second call replaces the reference held here.
            this.transaction = con.BeginTransaction();
        }
        public override void Commit()
        {
            // Precondition: a transaction from BeginTransaction or the setter, otherwise
            // NullReferenceException.
            this.transaction.Commit();
        }
        public override void Rollback()
        {
            this.transaction.Rollback();
        }
        /// <summary>
        /// Closing first is needed because SqlConnection only accepts a new ConnectionString while
        /// closed; a repeated Open therefore reconnects the same object with the current string.
        /// </summary>
        public override void Open()
        {
            if (this.con != null)
            {
                this.con.Close();
            }
            else
            {
                this.con = new SqlConnection();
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
        public override object Transaction
        {
            get
            {
                return this.transaction;
            }
            set
            {
                // The cast accepts null and SqlTransaction only; an FbTransaction throws
                // InvalidCastException.
                this.transaction = (SqlTransaction)value;
            }
        }
        public override void ExecuteCommand(string SqlCommand)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            // SqlClient refuses to run a command on a connection with a pending local transaction
            // unless the command carries that transaction, so each method assigns it before
            // executing.
            cmd.Transaction = this.transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.CommandTimeout = timeOut;
            cmd.Transaction = this.transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            // The SqlParameter objects from the collection are added themselves, not copies, and
            // SqlClient lets a parameter belong to only one command's collection at a time.
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            cmd.Transaction = this.transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            cmd.Transaction = this.transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override int ExecuteInsertIdentity(string SqlCommand)
        {
            int identity = 0;
            // Running SCOPE_IDENTITY in the same batch returns the identity generated by this
            // statement's scope. Its decimal result is converted to int, throwing
            // OverflowException beyond the Int32 range and InvalidCastException when it is NULL
            // because no identity row was inserted.
            SqlCommand += "; SELECT SCOPE_IDENTITY()";
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = this.transaction;
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int identity = 0;
            SqlCommand += "; SELECT SCOPE_IDENTITY()";
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = this.transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override object ExecuteScalar(string SqlCommand)
        {
            // The initial 0 is always replaced by ExecuteScalar's first column of the first row,
            // which may be null or DBNull.
            object obj = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = this.transaction;
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object obj = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = this.transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override DataTable ExecuteQuery(string SqlCommand)
        {
            // Fill opens a closed connection for the duration of the query and closes it again, so
            // only the existence of con from an earlier Open is required.
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i] as SqlParameter);
            }
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, int timeOut)
        {
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            adap.SelectCommand.CommandTimeout = timeOut;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i] as SqlParameter);
            }
            adap.SelectCommand.CommandTimeout = timeOut;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            // Each result set of the batch becomes one table in the DataSet.
            DataSet ds = new DataSet();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = this.transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i] as SqlParameter);
            }
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public override DataTable GetSchema(string collectionName)
        {
            // SqlConnection.GetSchema requires an open connection.
            return con.GetSchema(collectionName);
        }
    }
}
