using System;
using System.Linq;

namespace Prirenor.UtilCommon.FileUtil
{
    /// <summary>
    /// Guards file paths built from outside input before they are opened or loaded.
    /// </summary>
    public static class PathValidationExtension
    {
        /// <summary>
        /// Returns the path unchanged, or throws when one of its segments is ".." and so could climb
        /// out of the intended folder.
        /// </summary>
        public static string ValidatePathTraversalAttack(this string path)
        {
            if (path != null && path.Split('/', '\\').Any(segment => segment.Trim() == ".."))
            {
                throw new UnauthorizedAccessException("Path traversal detected in path: " + path);
            }
            return path;
        }
    }
}
