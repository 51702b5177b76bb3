/*
 * Writes messages and exceptions through one shared BaseLib.Log kept under the common application
 * data folder, and hands the same folder to the installer for its msiexec log.
 */
using BaseLib;
using System;

namespace ZalneTo
{
    internal class Logger
    {
        #region Static

        internal static void LogExeption(Exception e, string message)
        {
            _Logger.Write(e, message);
        }

        internal static void LogMessage(string message)
        {
            _Logger.Write(message);
        }

        internal static string GetLogPath()
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"SOLBENIA\UpdateService");
            FileManager.CreatePublicFolder(path);
            return path;
        }

        /// <summary>
        /// This static initializer calls GetLogPath, so the log folder is created before the first
        /// write.
        /// </summary>
        static BaseLib.Log _Logger = new BaseLib.Log(GetLogPath(),"Log");

        #endregion
    }
}
