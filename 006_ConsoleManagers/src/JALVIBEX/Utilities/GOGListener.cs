using System;

namespace JALVIBEX
{
    /// <summary>
    /// Creates and disposes Galaxy global listeners. A global listener registers itself with Galaxy
    /// when it is made and unregisters when disposed.
    /// </summary>
    public static class GOGListener
    {
        /// <summary>
        /// Makes the listener unless it already exists.
        /// </summary>
        public static void Create<T>(ref T a_Listener) where T : class, IDisposable, new()
        {
            if (a_Listener == null)
            {
                a_Listener = new T();
            }
        }

        public static void Dispose<T>(ref T a_Listener) where T : class, IDisposable
        {
            if (a_Listener != null)
            {
                a_Listener.Dispose();
                a_Listener = null;
            }
        }
    }
}
