using System;
using System.Data;
using System.Data.SqlClient;

using FirebirdSql.Data.FirebirdClient;
namespace ICON.Provider
{
    class Firbird : ConnectionBase, IConnection
    {
        public FbTransaction Transaction { get; set; }
        FbConnection con;
        internal Firbird(string connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public override void BeginTransaction()
        {
            this.Transaction = con.BeginTransaction();
        }
        public override void Commit()
        {
            this.Transaction.Commit();
        }
        public override void Rollback()
        {
            this.Transaction.Rollback();
        }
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
        public override void ExecuteCommand(string SqlCommand)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, int timeOut)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        public override int ExecuteInsertIdentity(string SqlCommand)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int identity = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            identity = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return identity;
        }
        public override object ExecuteScalar(string SqlCommand)
        {
            object obj = 0;
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object obj = 0;
            FbCommand cmd = new FbCommand(SqlCommand, this.con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            obj = cmd.ExecuteScalar();
            cmd.Dispose();
            return obj;
        }
        public override DataTable ExecuteQuery(string SqlCommand)
        {
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable tabl = new DataTable();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i]);
            }
            adap.Fill(tabl);
            adap.Dispose();
            return tabl;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            DataSet ds = new DataSet();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
        public override DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet ds = new DataSet();
            FbDataAdapter adap = new FbDataAdapter(SqlCommand, this.con);
            adap.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                adap.SelectCommand.Parameters.Add(Parameters[i]);
            }
            adap.Fill(ds);
            adap.Dispose();
            return ds;
        }
    }
}
