using System.Globalization;
using UnityEngine;

namespace Plugins.GalreVik.Util.SemVer
{
    /// <summary>
    /// Version of the program as major.minor.patch, e.g. for saved rooms. Written so that
    /// System.Version reads it back.
    /// </summary>
    public class SemanticVersion
    {
        /// <summary>
        /// The running program's version (Application.version, e.g. "1.6.1"); missing parts count
        /// as 0.
        /// </summary>
        public static SemanticVersion Current => FromString(Application.version);

        public int Major { get; }
        public int Minor { get; }
        public int Patch { get; }

        public SemanticVersion(int major, int minor, int patch)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        private static SemanticVersion FromString(string version)
        {
            var parts = new int[3];
            var numbers = version.Split('.');
            for (int i = 0; i < parts.Length && i < numbers.Length; i++)
            {
                parts[i] = int.Parse(numbers[i], CultureInfo.InvariantCulture);
            }

            return new SemanticVersion(parts[0], parts[1], parts[2]);
        }

        public override string ToString()
        {
            return Major + "." + Minor + "." + Patch;
        }
    }
}
