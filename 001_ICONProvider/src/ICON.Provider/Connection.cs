/*
 * Wraps one of four provider clients behind a single object: the chosen eProviderType decides
 * which ConnectionBase subclass is built, and every data method after that forwards to it
 * unchanged. The connection string is either taken as given or assembled from server, database,
 * user and password by GenerateConnectString, and is then pushed into the client. Callers call
 * Open before running commands or starting a transaction, wrap work in BeginTransaction with
 * Commit or Rollback, and Dispose when done, which closes the client and drops it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using FirebirdSql.Data.FirebirdClient;

namespace ICON.Provider
{
    public class Connection : IDisposable, IConnection
    {
        /// <summary>
        /// Selects which client class the ProviderType setter builds; the numbering starts at 1, so
        /// the default field value 0 matches none of the cases.
        /// </summary>
        public enum eProviderType
        {
            SQLServer = 1,
            Oracle = 2,
            MySQL = 3,
            Firbird = 4
        }
        
        /// <summary>
        /// The active client; replaced on each ProviderType assignment and set to null by Dispose,
        /// after which every forwarding method throws NullReferenceException.
        /// </summary>
        private ConnectionBase ProviderClient;
        private eProviderType providerType;

        public string ConnectionString { get; set; }
        private string server = "";
        private string database = "";
        private string userid = "";
        private string password = "";
        /// <summary>
        /// Always uses the SQLServer client. The ProviderType assignment first builds a string from
        /// the still-empty fields, "Data Source=;Initial Catalog=Master;User ID=;password=", which
        /// the next two lines overwrite with the caller's string, so that string reaches the client
        /// verbatim.
        /// </summary>
        public Connection(string varConnectionString)
        {
            ProviderType = eProviderType.SQLServer;
            this.ConnectionString = varConnectionString;
            this.ProviderClient.ConnectionString = this.ConnectionString;
        }
        /// <summary>
        /// The fields are stored before ProviderType is set because the setter reads them to build
        /// the string and the client.
        /// </summary>
        public Connection(string servernameValue, string databaseValue, string useridValue, string passwordValue)
        {
            server = servernameValue;
            database = databaseValue;
            userid = useridValue;
            password = passwordValue;
            ProviderType = eProviderType.SQLServer;
            this.ConnectionString = GenerateConnectString(servernameValue, databaseValue, useridValue, passwordValue);
            this.ProviderClient.ConnectionString = this.ConnectionString;
        }
        /// <summary>
        /// A providertypeValue outside the four enum members leaves ProviderClient null, so the
        /// assignment to its ConnectionString at the end throws NullReferenceException.
        /// </summary>
        public Connection(eProviderType providertypeValue, string servernameValue, string databaseValue, string useridValue, string passwordValue)
        {
            server = servernameValue;
            database = databaseValue;
            userid = useridValue;
            password = passwordValue;
            ProviderType = providertypeValue;
            this.ConnectionString = GenerateConnectString(servernameValue, databaseValue, useridValue, passwordValue);
            this.ProviderClient.ConnectionString = this.ConnectionString;
        }
        /// <summary>
        /// Finalizer path: passes false, so only the flag is set and the client, a managed object,
        /// is left alone.
        /// </summary>
        ~Connection()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Closes and releases the client only on an explicit dispose; once disposed is true, later
        /// calls only set the flag again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.ProviderClient != null)
                    {
                        this.ProviderClient.Close();
                    }
                    this.ProviderClient = null;
                }
            }
            this.disposed = true;
        }
        /// <summary>
        /// Calls made through IDisposable, such as a using block, reach this method rather than the
        /// public Dispose; both do the same work.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool disposed = false;

        /// <summary>
        /// Server, Database, UserID and Password return what the four- or five-argument
        /// constructors received; they stay empty for the connection-string constructor, and
        /// Database keeps the caller's blank value even when the string fell back to Master.
        /// </summary>
        public string Server
        {
            get { return server; }
        }

        public string Database
        {
            get { return database; }
        }

        public string UserID
        {
            get { return userid; }
        }

        public string Password
        {
            get { return password; }
        }
        /// <summary>
        /// Reads the providerType field, so it must be set before calling. SQLServer, Oracle and
        /// MySQL share one format, e.g. ("srv", " ", "u", "p") gives "Data Source=srv;Initial
        /// Catalog=Master;User ID=u;password=p", and a null database throws on Trim. Firbird joins
        /// servername and database with no separator, so any separator must be part of one of them.
        /// An unmatched providerType returns an empty string.
        /// </summary>
        internal string GenerateConnectString(string servername, string database, string userid, string password)
        {
            string ostr = "";
            switch (providerType)
            {
                case eProviderType.SQLServer:
                case eProviderType.Oracle:
                case eProviderType.MySQL:
                    if (database.Trim() == "")
                    {
                        // Only the local parameter changes, not the database field.
                        database = "Master";
                    }
                    ostr = "Data Source=" + servername + ";Initial Catalog=" + database + ";User ID=" + userid + ";password=" + password;
                    break;
                case eProviderType.Firbird:
                    ostr = "User=" + userid + ";Password=" + password + ";Database=" + servername + database + ";ServerType = 1;";
                    break;
            }
            return ostr;
        }
        /// <summary>
        /// Setting it rebuilds ConnectionString from the stored fields and creates a fresh,
        /// unopened client of the matching class, so Open is needed again after a change; a value
        /// outside the enum leaves the previous client in place.
        /// </summary>
        public eProviderType ProviderType
        {
            get
            {
                return this.providerType;
            }
            set
            {
                this.providerType = value;
                switch (providerType)
                {
                    case eProviderType.SQLServer:
                        ConnectionString = GenerateConnectString(server, database, userid, password);
                        ProviderClient = new SQL(ConnectionString);
                        break;
                    case eProviderType.Oracle:
                        ConnectionString = GenerateConnectString(server, database, userid, password);
                        ProviderClient = new Oracle(ConnectionString);
                        break;
                    case eProviderType.MySQL:
                        ConnectionString = GenerateConnectString(server, database, userid, password);
                        ProviderClient = new MySQL(ConnectionString);
                        break;
                    case eProviderType.Firbird:
                        ConnectionString = GenerateConnectString(server, database, userid, password);
                        ProviderClient = new Firbird(ConnectionString);
                        break;
                }

            }
        }

        /// <summary>
        /// Must precede commands, transactions and GetSchema, since each client creates its
        /// underlying connection object here.
        /// </summary>
        public void Open()
        {
            ProviderClient.Open();
        }

        public void Close()
        {
            ProviderClient.Close();
        }

        /// <summary>
        /// Returns the client's transaction as object: an SqlTransaction for SQLServer and Oracle,
        /// an FbTransaction for Firbird, or null before one exists.
        /// </summary>
        public object Transaction
        {
            get
            {
                return ProviderClient.Transaction;
            }
        }

        /// <summary>
        /// Lets a transaction started elsewhere be shared. The client casts the value, so an
        /// SqlTransaction given to a Firbird client, or an FbTransaction given to the others,
        /// throws InvalidCastException.
        /// </summary>
        public void SetTransaction(SqlTransaction transaction)
        {
            ProviderClient.Transaction = transaction;
        }
        public void SetTransaction(FbTransaction transaction)
        {
            ProviderClient.Transaction = transaction;
        }
        /// <summary>
        /// Needs an open connection; the new transaction is attached to every later command run
        /// through this object.
        /// </summary>
        public virtual void BeginTransaction()
        {
            ProviderClient.BeginTransaction();
        }
        public virtual void Commit()
        {
            ProviderClient.Commit();
        }
        public virtual void Rollback()
        {
            ProviderClient.Rollback();
        }

        /// <summary>
        /// Execute a command, the command may be insert, update, delete
        /// </summary>
        /// <param name="SqlCommand"></param>
        public void ExecuteCommand(string SqlCommand)
        {
            ProviderClient.ExecuteCommand(SqlCommand);
        }
        public void ExecuteCommand(string SqlCommand, int timeOut)
        {
            ProviderClient.ExecuteCommand(SqlCommand, timeOut);
        }
        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
            ProviderClient.ExecuteCommand(SqlCommand, Parameters);
        }
        public void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            ProviderClient.ExecuteCommand(SqlCommand, Parameters, timeOut);
        }

        /// <summary>
        /// Insert a command and return identity of the inserted row
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public int ExecuteInsertIdentity(string SqlCommand)
        {
            // The client appends its own identity query to SqlCommand and converts the single
            // returned value to int.
            return ProviderClient.ExecuteInsertIdentity(SqlCommand);
        }
        public int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            return ProviderClient.ExecuteInsertIdentity(SqlCommand, Parameters);
        }

        /// <summary>
        /// Execute and return a object
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public object ExecuteScalar(string SqlCommand)
        {
            return ProviderClient.ExecuteScalar(SqlCommand);
        }
        public object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            return ProviderClient.ExecuteScalar(SqlCommand, Parameters);
        }

        /// <summary>
        /// Execute a command and return the result as a datatable with 1..n
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public DataTable ExecuteQuery(string SqlCommand)
        {
           return ProviderClient.ExecuteQuery(SqlCommand);
        }
        public DataTable ExecuteQuery(string SqlCommand, int timeOut)
        {
            return ProviderClient.ExecuteQuery(SqlCommand, timeOut);
        }
        public DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            return ProviderClient.ExecuteQuery(SqlCommand, Parameters);
        }
        public DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            return ProviderClient.ExecuteQuery(SqlCommand, Parameters, timeOut);
        }

        /// <summary>
        /// Execute a command and return the result as a dataset with 1..n
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            return ProviderClient.ExecuteDataSetQuery(SqlCommand);
        }
        public DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            return ProviderClient.ExecuteDataSetQuery(SqlCommand, Parameters);
        }
        /// <summary>
        /// Get a tables
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public DataTable GetSchema(string collectionName)
        {
            // Passes collectionName to the underlying connection's GetSchema, which needs Open to
            // have run first.
            return ProviderClient.GetSchema(collectionName);
        }
    }
}
