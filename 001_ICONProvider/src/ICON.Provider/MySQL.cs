using System;
using System.Data;
using System.Data.SqlClient;

namespace ICON.Provider
{
    internal class MySQL : ConnectionBase, IConnection
    {
        private SqlConnection con;
        public SqlTransaction Transaction { get; set; }

        internal MySQL(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public void BeginTransaction()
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
                con.Close();
            }
            else
            {
                con = new SqlConnection();
            }
            con.ConnectionString = this.ConnectionString;
            con.Open();
        }

        public void Close()
        {
            con.Close();
        }

        public void ExecuteCommand(string SqlCommand)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public void ExecuteCommand(string SqlCommand, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = Transaction;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            cmd.Transaction = Transaction;
            cmd.CommandTimeout = timeOut;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public int ExecuteInsertIdentity(string SqlCommand)
        {
            int value = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            value = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return value;
        }

        public int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            int value = 0;
            SqlCommand += "; SELECT @@IDENTITY";
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }

            value = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            return value;
        }

        public object ExecuteScalar(string SqlCommand)
        {
            object value = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            value = cmd.ExecuteScalar();
            cmd.Dispose();
            return value;
        }

        public object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            object value = 0;
            SqlCommand cmd = new SqlCommand(SqlCommand, con);
            cmd.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                cmd.Parameters.Add(Parameters[i]);
            }
            value = cmd.ExecuteScalar();
            cmd.Dispose();
            return value;
        }

        public DataTable ExecuteQuery(string SqlCommand)
        {
            DataTable output = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = Transaction;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataTable output = new DataTable();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                ada.SelectCommand.Parameters.Add(Parameters[i]);
            }
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            DataSet output = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = Transaction;
            ada.Fill(output);
            ada.Dispose();
            return output;
        }

        public DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            DataSet output = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter(SqlCommand, con);
            ada.SelectCommand.Transaction = Transaction;
            for (int i = 0; i < Parameters.Count; i++)
            {
                ada.SelectCommand.Parameters.Add(Parameters[i]);
            }
            ada.Fill(output);
            ada.Dispose();
            return output;
        }
    }
}
