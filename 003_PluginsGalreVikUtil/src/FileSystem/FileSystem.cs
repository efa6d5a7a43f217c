using System;
using System.IO;
using Plugins.GalreVik.Util.CodeContracts;
using UnityEngine;

namespace Plugins.GalreVik.Util.FileSystem
{
    /// <summary>
    /// IFileSystem on the machine's own file system.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        private const string ProbeFilePrefix = ".write-probe-";

        /// <summary>
        /// The program's data folder (Application.persistentDataPath).
        /// </summary>
        public string GetDefaultWriteableDirectory()
        {
            return Application.persistentDataPath;
        }

        public string GetCurrentWorkingDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// The user's documents folder, or the home folder where there is none.
        /// </summary>
        public string GetPersonalDirectory()
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return string.IsNullOrEmpty(documents)
                ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                : documents;
        }

        public string GetAbsolutePath(string path)
        {
            Contract.Requires.Always.NotNull(path);
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Creates the directory (with its parents) if needed; true when it exists afterwards and
        /// a file can be written into it.
        /// </summary>
        public bool TryEnsureDirectoryExistsAndHasWriteAccess(string path)
        {
            Contract.Requires.Always.NotNull(path);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException
                                      || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }

            return UserHasWriteAccess(path);
        }

        /// <summary>
        /// True when a file can be written into (and removed from) the directory at path.
        /// </summary>
        public bool UserHasWriteAccess(string path)
        {
            Contract.Requires.Always.NotNull(path);
            var probe = Path.Combine(path, ProbeFilePrefix + Guid.NewGuid().ToString("N"));
            try
            {
                File.WriteAllBytes(probe, new byte[] { 0 });
                File.Delete(probe);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException
                                      || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }
    }
}
