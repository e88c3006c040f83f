using System;

using System.Data.SqlClient;

namespace ICON.Provider
{
    public class ParameterCollection: IDisposable
    {
        public ParameterCollection()
        {
            ListIndex = new System.Collections.ArrayList();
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

        System.Collections.ArrayList ListIndex;

        public void AddWithValue(string parameterName, object value)
        {
            SqlParameter param = new SqlParameter(parameterName, value);
            ListIndex.Add(param);
        }
        public int Count
        {
            get
            {
                return ListIndex.Count;
            }
        }
        public object this[int index]
        {
            get
            {
                return ListIndex[index];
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
                    ListIndex.Clear();
                    ListIndex = null;
                }
            }
            this.disposed = true;
        }
    }
}
