/*
 * Creates the directory at the given path, including any missing parent directories.
 */
using System.IO;

namespace BaseLib
{
    public static class FileManager
    {
        #region Methods

        public static void CreatePublicFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        #endregion
    }
}
