/*
 * Declares the database operations a connection offers to the provider. They cover statements run
 * only for their effect, inserts that return a generated key, single-value reads, and queries that
 * return a DataTable or DataSet. Each takes optional parameters, and some overloads also take a
 * timeout.
 */
using System.Data;

namespace ICON.Provider
{
    internal interface IConnection
    {
        void ExecuteCommand(string SqlCommand);
        /// <summary>
        /// In the MySQL implementation, timeOut becomes the SqlCommand CommandTimeout, which is
        /// measured in seconds.
        /// </summary>
        void ExecuteCommand(string SqlCommand, int timeOut);
        void ExecuteCommand(string SqlCommand, ParameterCollection Parameters);
        void ExecuteCommand(string SqlCommand, ParameterCollection Parameters, int timeOut);
        int ExecuteInsertIdentity(string SqlCommand);
        int ExecuteInsertIdentity(string SqlCommand, ParameterCollection Parameters);
        object ExecuteScalar(string SqlCommand);
        object ExecuteScalar(string SqlCommand, ParameterCollection Parameters);
        DataTable ExecuteQuery(string SqlCommand);
        DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters);
        DataTable ExecuteQuery(string SqlCommand, int timeOut);
        DataTable ExecuteQuery(string SqlCommand, ParameterCollection Parameters, int timeOut);
        DataSet ExecuteDataSetQuery(string SqlCommand);
        DataSet ExecuteDataSetQuery(string SqlCommand, ParameterCollection Parameters);
    }
}
