using System.Data;

namespace ICON.Provider
{
    /// <summary>
    /// Base for provider clients, where every member is a do-nothing default. A subclass that
    /// leaves a member out silently does nothing: ExecuteInsertIdentity returns -1, while queries,
    /// ExecuteScalar, GetSchema and the Transaction getter return null.
    /// </summary>
    public abstract class ConnectionBase
    {
        public string ConnectionString { get; set; }

        public virtual void Open()
        {

        }
        public virtual void Close()
        {
        }

        public virtual void BeginTransaction()
        {
        }
        public virtual void Commit()
        {
        }
        public virtual void Rollback()
        {
        }
        public virtual object Transaction
        {
            get
            {
                return null;
            }
            // The value is discarded here. Subclasses store it, cast to their own transaction
            // type.
            set
            {
            }
        }

        /// <summary>
        /// Execute a command, the command may be insert, update, delete
        /// </summary>
        /// <param name="SqlCommand"></param>
        public virtual void ExecuteCommand(string SqlCommand)
        {
        }
        public virtual void ExecuteCommand(string SqlCommand, int timeOut)
        {
        }

        public virtual void ExecuteCommand(string SqlCommand, ParameterCollection Parameters)
        {
        }
        public virtual void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
        }

        /// <summary>
        /// Insert a command and return identity of the inserted row
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public virtual int ExecuteInsertIdentity(string SqlCommand)
        {
            // -1 comes only from this default. The overrides return whatever identity the database
            // reports.
            return -1;
        }
        public virtual int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters)
        {
            return -1;
        }

        /// <summary>
        /// Execute and return a object
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public virtual object ExecuteScalar(string SqlCommand)
        {
            return null;
        }
        public virtual object ExecuteScalar(string SqlCommand, ParameterCollection Parameters)
        {
            return null;
        }

        /// <summary>
        /// Execute a command and return the result as a datatable with 1..n
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public virtual DataTable ExecuteQuery(string SqlCommand)
        {
            return null;
        }
        public virtual DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters)
        {
            return null;
        }
        public virtual DataTable ExecuteQuery(string SqlCommand, int timeOut)
        {
            return null;
        }
        public virtual DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut)
        {
            return null;
        }

        /// <summary>
        /// Execute a command and return the result as a dataset with 1..n
        /// </summary>
        /// <param name="SqlCommand"></param>
        /// <returns></returns>
        public virtual DataSet ExecuteDataSetQuery(string SqlCommand)
        {
            return null;
        }
        public virtual DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters)
        {
            return null;
        }
        /// <summary>
        /// Get a tables
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public virtual DataTable GetSchema(string collectionName)
        {
            return null;
        }

    }
}
