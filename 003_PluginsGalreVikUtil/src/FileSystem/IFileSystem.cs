/*
 * Interface for locating standard directories, turning paths into absolute ones and checking write
 * access. Its ContractAnnotation marks tell JetBrains analysis that a null argument halts
 * execution, and that GetAbsolutePath never returns null.
 */
using JetBrains.Annotations;
using Plugins.GalreVik.Util.CodeContracts;
using Plugins.GalreVik.Util.FileSystem;
using UnityEngine;

namespace Plugins.GalreVik.Util.FileSystem
{
    public interface IFileSystem
    {
        string GetDefaultWriteableDirectory();
        string GetCurrentWorkingDirectory();
        string GetPersonalDirectory();
        
        [NotNull]
        [ContractAnnotation("null=>halt")]
        string GetAbsolutePath([NotNull] string path);

        [ContractAnnotation("null=>halt")]
        bool TryEnsureDirectoryExistsAndHasWriteAccess([NotNull] string path);

        [ContractAnnotation("null=>halt")]
        bool UserHasWriteAccess(string path);
    }
}
