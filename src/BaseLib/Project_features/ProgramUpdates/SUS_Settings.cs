/*
 * Holds the port number, filled in by using XmlSerializer to read an XML settings file into a new
 * instance.
 */
using System.IO;
using System.Xml.Serialization;

namespace BaseLib.Project_features.ProgramUpdates
{
    public class SUS_Settings
    {
        #region Properties

        public int Port { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads SUS_Settings.xml beside the program; null where there is none.
        /// </summary>
        public static SUS_Settings GetCurrentSettings()
        {
            // The folder is the one holding this type's assembly, not the working directory, so
            // the lookup doesn't depend on where the process was started.
            string path = Path.Combine(Path.GetDirectoryName(typeof(SUS_Settings).Assembly.Location), "SUS_Settings.xml");
            if (!File.Exists(path)) return null;
            using (FileStream stream = File.OpenRead(path))
            {
                // A malformed file makes Deserialize throw rather than return null, and a missing
                // Port element leaves the port at 0.
                return (SUS_Settings)new XmlSerializer(typeof(SUS_Settings)).Deserialize(stream);
            }
        }

        #endregion
    }
}
