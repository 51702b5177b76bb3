/*
 * Implements the WCF contract. Install checks that the MSI file exists, and UpdateProgramm then
 * runs msiexec with the requested install location, waits for it to finish and turns its exit code
 * into true or false. Ping always returns true, which lets clients check that the endpoint
 * answers.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ZalneTo
{
    public class SolbeniaUpdateService : ISolbeniaUpdateService
    {
        #region Constructors

        public SolbeniaUpdateService()
        {
        }
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Logs the request and returns false when the MSI file is not found. A null info throws on
        /// the first line.
        /// </summary>
        public bool Install(UpdateInfo info)
        {
            Logger.LogMessage(String.Format("Try to update from file {0}, install path is {1}", info.PathMSI, info.InstallPath));
            if (File.Exists(info.PathMSI))
            {
                return UpdateProgramm(info.PathMSI, info.InstallPath);
            }
            else return false;
        }

        public bool Ping()
        {
            return true;   
        }
        #endregion

        #region Methods

        /// <summary>
        /// Paths containing a double quote are rejected, because each path is wrapped in quotes on
        /// the msiexec command line and a quote inside it would end the argument early.
        /// </summary>
        private static bool ContainsQuote(string value)
        {
            return value != null && value.IndexOf('"') >= 0;
        }

        private bool UpdateProgramm(string pathMSI,string installPath)
        {
            // simple mode with logging msiexec.exe /i "18.0.0.0 1111.msi" INSTALLLOCATION="d:\Program Files\solbenia\BaseClientX\1" /l* logfile.txt
            if (ContainsQuote(pathMSI) || ContainsQuote(installPath))
            {
                Logger.LogMessage("Invalid characters in install parameters!");
                return false;
            }
            try
            {
                string processArguments = string.Format("/i \"{0}\" ALLUSERS=\"2\" INSTALLLOCATION=\"{1}\" /l* \"{2}\"  ", pathMSI, installPath,
                    System.IO.Path.Combine(Logger.GetLogPath(),"InstallLog.txt"));
                ProcessStartInfo startInfo = new ProcessStartInfo(@"msiexec.exe", processArguments);
                startInfo.UseShellExecute = true;
                using (var process = new Process())
                {
                    process.StartInfo = startInfo;
                    process.Start();
                    // The WCF call waits here until msiexec exits, so the caller receives the real
                    // result of the install.
                    process.WaitForExit();
                    // 1641 and 3010: installed, and a restart was started or is needed
                    if (process.ExitCode != 0 && process.ExitCode != 1641 && process.ExitCode != 3010)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogExeption(ex,"Error in installations!");
                return false;
            }
            return true;
        }
        #endregion
    }
}
