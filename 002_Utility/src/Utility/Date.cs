using System;

namespace ICON.Utilities
{
    /// <summary>
    /// DateTime Function Libraries
    /// </summary>
    public static class Date
    {
        /// <summary>
        /// Get Today
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime ToDay()
        {
            // Returns midnight of the local date. Both methods use local machine time, not UTC.
            return DateTime.Today;
        }

        /// <summary>
        /// Get Now
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
