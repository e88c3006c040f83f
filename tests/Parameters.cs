/*
 * Lets tests pass command parameters inline as one flat argument list.
 */
using ICON.Provider;

namespace ICON.Tests
{
    static class Parameters
    {
        // A ParameterCollection from name, value pairs.
        public static ParameterCollection Of(params object[] nameValues)
        {
            var parameters = new ParameterCollection();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                // Names are cast to string, and with an odd count the last value index goes past
                // the array.
                parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
            }
            return parameters;
        }
    }
}
