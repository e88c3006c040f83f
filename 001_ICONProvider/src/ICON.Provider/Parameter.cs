/*
 * Collects named values as SqlParameter objects in an ArrayList that the provider clients read by
 * index; the SqlClient-based clients add these objects directly and Firbird copies their name and
 * value. Dispose clears and drops the list, after which AddWithValue, Count and the indexer throw
 * NullReferenceException.
 */
using System;

using System.Data.SqlClient;

namespace ICON.Provider
{
    public class ParameterCollection: IDisposable
    {
        public ParameterCollection()
        {
            ParameterList = new System.Collections.ArrayList();
        }

        ~ParameterCollection()
        {
            this.Dispose(false);
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool disposed = false;

        System.Collections.ArrayList ParameterList;

        /// <summary>
        /// Appends in call order without checking for duplicate names.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            SqlParameter param = new SqlParameter(parameterName, value);
            ParameterList.Add(param);
        }
        public int Count
        {
            get
            {
                return ParameterList.Count;
            }
        }
        /// <summary>
        /// Returns object, so callers cast; an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException from the ArrayList.
        /// </summary>
        public object this[int index]
        {
            get
            {
                return ParameterList[index];
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    ParameterList.Clear();
                    ParameterList = null;
                }
            }
            this.disposed = true;
        }
    }
}
