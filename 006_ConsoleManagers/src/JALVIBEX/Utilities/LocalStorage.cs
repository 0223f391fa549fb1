using System.IO;

namespace JALVIBEX
{
    /// <summary>
    /// Files on the local disk. With a_IsRelative the path is taken under the persistent data path,
    /// otherwise as given.
    /// </summary>
    public static class LocalStorage
    {
        private static string FullPath(string a_Path, bool a_IsRelative)
        {
            return a_IsRelative ? Path.Combine(JALVIBEXApplication.ConsoleSafePersistentDataPath, a_Path) : a_Path;
        }

        public static bool HasFileAtPath(string a_Path, bool a_IsRelative)
        {
            return File.Exists(FullPath(a_Path, a_IsRelative));
        }

        public static byte[] ReadBytes(string a_Path, bool a_IsRelative)
        {
            return File.ReadAllBytes(FullPath(a_Path, a_IsRelative));
        }

        /// <summary>
        /// Creates the folder when needed and replaces an existing file.
        /// </summary>
        public static void SaveBytes(string a_Path, byte[] a_Bytes, bool a_IsRelative)
        {
            string path = FullPath(a_Path, a_IsRelative);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(path, a_Bytes);
        }

        public static void DeleteFileAtPath(string a_Path, bool a_IsRelative)
        {
            File.Delete(FullPath(a_Path, a_IsRelative));
        }

        /// <summary>
        /// Full paths of the files in the folder; none when the folder does not exist.
        /// </summary>
        public static string[] GetAllFilesAtPath(string a_Path, bool a_IsRelative)
        {
            string path = FullPath(a_Path, a_IsRelative);
            return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
        }
    }
}
