/*
 * One document referenced by another: where the referenced file lies relative to the folder of the
 * referencing document. Works for local paths and for URLs; RelativeTargetPath uses the local
 * directory separator, RelativeTargetWebPath uses '/'. Both are "" for the same folder and end with
 * a separator otherwise ("sub/", "../other/").
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utils.SpaceClaimDocument
{
    public class scDependency
    {
        private static readonly char[] SEPARATORS = { '\\', '/' };

        private string[] mRelativeFolders;

        public string FileName { get; private set; }

        public bool IsInSubFolder { get; private set; }

        public string RelativeTargetPath
        {
            get { return string.Concat(mRelativeFolders.Select(f => f + Path.DirectorySeparatorChar)); }
        }

        public string RelativeTargetWebPath
        {
            get { return string.Concat(mRelativeFolders.Select(f => f + "/")); }
        }

        /// <param name="parentDir">folder of the referencing document (a trailing separator is optional)</param>
        /// <param name="path">full path or URL of the referenced document</param>
        public scDependency(string parentDir, string path)
        {
            var parent = split(parentDir);
            var target = split(path);
            FileName = target.LastOrDefault() ?? string.Empty;
            var targetDir = target.Take(Math.Max(target.Length - 1, 0)).ToArray();

            int common = 0;
            while (common < parent.Length && common < targetDir.Length &&
                   string.Equals(parent[common], targetDir[common], StringComparison.OrdinalIgnoreCase))
                common++;

            IsInSubFolder = common == parent.Length;
            mRelativeFolders = Enumerable.Repeat("..", parent.Length - common)
                .Concat(targetDir.Skip(common)).ToArray();
        }

        /// <summary>
        /// A reference given by its path relative to the referencing document's folder, as a
        /// document file stores it.
        /// </summary>
        internal static scDependency FromRelativePath(string relativePath)
        {
            var parts = split(relativePath);
            var folders = parts.Take(Math.Max(parts.Length - 1, 0)).ToArray();
            return new scDependency(string.Empty, string.Empty)
            {
                FileName = parts.LastOrDefault() ?? string.Empty,
                mRelativeFolders = folders,
                IsInSubFolder = !folders.Contains("..")
            };
        }

        /// <summary>
        /// Joins a folder and a relative folder path, resolving "..", into a folder path that ends
        /// with the directory separator.
        /// </summary>
        public static string CombinePath(string baseDir, string relativePath)
        {
            var result = new List<string>(split(baseDir));
            foreach (var part in split(relativePath))
            {
                if (part == "..")
                {
                    if (result.Count > 0)
                        result.RemoveAt(result.Count - 1);
                }
                else if (part != ".")
                    result.Add(part);
            }
            string root = baseDir != null && baseDir.Length > 0 && SEPARATORS.Contains(baseDir[0])
                ? Path.DirectorySeparatorChar.ToString() : string.Empty;
            return (root + string.Join(Path.DirectorySeparatorChar.ToString(), result)).MakeEndWithSeparator(true);
        }

        private static string[] split(string path)
        {
            return (path ?? string.Empty).Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
