/*
 * Appends timestamped lines to a text file named after the log in the given folder, locking so
 * that concurrent writes through one instance don't interleave. The exception overload writes the
 * message, a newline and the exception text as one entry.
 */
using System;
using System.IO;

namespace BaseLib
{
    public class Log
    {
        #region Fields

        private readonly string filePath;
        private readonly object sync = new object();

        #endregion

        #region Constructors

        public Log(string folder, string name)
        {
            filePath = Path.Combine(folder, name + ".txt");
        }

        #endregion

        #region Methods

        public void Write(string message)
        {
            lock (sync)
            {
                // The timestamp is local time with milliseconds. AppendAllText creates the file
                // when it is missing, but not its folder.
                File.AppendAllText(filePath, String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }

        public void Write(Exception e, string message)
        {
            Write(String.Format("{0}{1}{2}", message, Environment.NewLine, e));
        }

        #endregion
    }
}
