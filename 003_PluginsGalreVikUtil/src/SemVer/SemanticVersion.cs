using System;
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
        /// as 0 and a suffix like "-beta" is left out.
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
            var core = (version ?? string.Empty).Trim().TrimStart('v', 'V').Split('-', '+')[0];
            var numbers = core.Split('.');
            for (int i = 0; i < parts.Length && i < numbers.Length; i++)
            {
                if (!int.TryParse(numbers[i], NumberStyles.None, CultureInfo.InvariantCulture, out parts[i]))
                {
                    throw new FormatException("Not a version major.minor.patch: \"" + version + "\"");
                }
            }

            return new SemanticVersion(parts[0], parts[1], parts[2]);
        }

        public override string ToString()
        {
            return Major + "." + Minor + "." + Patch;
        }
    }
}
