using System;
using System.Data;
using System.Data.SqlClient;

namespace ICON.Provider
{
    class Oracle : ConnectionBase, IConnection
    {
        public SqlTransaction Transaction { get; set; }
        SqlConnection con;
        internal Oracle(string connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public void  BeginTransaction()
        {
            this.Transaction = con.BeginTransaction();
        }
	    public void Commit()
        {
            this.Transaction.Commit();
        }
        public void Rollback()
        {
            this.Transaction.Rollback();
        }
        public void Open()
        {
            if (con != null)
            {
                this.con.Close();
            }
            else
            {
                con = new SqlConnection();
            }
            this.con.ConnectionString = this.ConnectionString;
            this.con.Open();
        }
        public void Close()
        {
            this.con.Close();
        }
        public void ExecuteCommand(string SqlCommand)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public void ExecuteCommand(string SqlCommand, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public int ExecuteInsertIdentity(string SqlCommand)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public object ExecuteScalar(string SqlCommand)
        {
            object obj = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object obj = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i] as SqlParameter);
            }
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public DataTable ExecuteQuery(string SqlCommand)
        {
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable tabl = new DataTable();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i] as SqlParameter);
            }
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter adap = new SqlDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i] as SqlParameter);
            }
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
    }
}
