/*
 * Static helpers for the updater: converting between absolute paths and paths relative to a
 * directory, reading a file's version and MD5 hash, testing flags on the two enums from
 * Updater.Model, and gzip-decompressing a byte array in memory. The methods share no state, so
 * they can be called in any order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Updater.Model;

namespace Updater.Util
{
    public class Toolkit
    {
        #region extension methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeRelativePath(string path, string dir)
        {
            // The separator is normalised and a trailing one added, because Uri.MakeRelativeUri
            // treats a last segment with no slash as a file name. With dir "C:\app" and path
            // "C:\app\bin\a.dll" the result would be "app/bin/a.dll"; with "C:\app\" it is
            // "bin/a.dll".
            dir = dir.Replace('/', Path.DirectorySeparatorChar);
            if (!dir.EndsWith(new string(Path.DirectorySeparatorChar, 1))) {
                dir += Path.DirectorySeparatorChar;
            }
            Uri pathUri = new Uri(path, UriKind.Absolute);
            // The relative Uri comes back percent-escaped with '/' separators, so unescaping turns
            // "%20" back into a space; the separators stay as '/'.
            return Uri.UnescapeDataString(new Uri(dir, UriKind.Absolute)
                .MakeRelativeUri(pathUri)
                .ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeAbsolutePath(string relativePath, string dir)
        {
            // Path.Combine returns relativePath unchanged when it is rooted, and GetFullPath then
            // collapses any "." and ".." segments, e.g. "..\x.txt" under "C:\app\bin" gives
            // "C:\app\x.txt".
            return Path.GetFullPath(Path.Combine(dir, relativePath));
        }

        /// <summary>
        /// Returns the file's version
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Version GetFileVersion(string filePath)
        {
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath);
            var versionInfo = FileVersionInfo.GetVersionInfo(filePath);
            // The four numeric parts come from the file's version resource; a file without one
            // yields 0.0.0.0.
            return new Version(
                versionInfo.FileMajorPart,
                versionInfo.FileMinorPart,
                versionInfo.FileBuildPart,
                versionInfo.FilePrivatePart);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HasMethod(FileVerificationLevel method, FileVerificationLevel targetMethod)
        {
            // True when the two values share any set bit, so a target with several flags matches
            // if just one is present, and a zero target never matches.
            return ((method & targetMethod) > 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HasMethod(UpdateMethod method, UpdateMethod targetMethod)
        {
            // Same any-shared-bit test as the FileVerificationLevel overload.
            return ((method & targetMethod) > 0);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetFileHash(string filePath)
        {
            // The whole file is read into memory and hashed; dropping the hyphens leaves 32 hex
            // characters, compared as uppercase.
            return BitConverter.ToString(MD5.Create().ComputeHash(File.ReadAllBytes(filePath))).Replace("-", "").ToUpper();
        }

        #endregion

        #region helpers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static byte[] GzipDecompress(byte[] b)
        {
            using (var compressedStream = new MemoryStream(b)) {
                compressedStream.Seek(0, SeekOrigin.Begin);

                using (var uncompressedStream = new MemoryStream()) {
                    using (var gZipStream = new GZipStream(compressedStream, CompressionMode.Decompress)) {
                        var buffer = new byte[1024];
                        int byteCount;
                        // Copies in 1 KB chunks until Read returns 0 at the end of the gzip data.
                        while ((byteCount = gZipStream.Read(buffer, 0, buffer.Length)) > 0) {
                            uncompressedStream.Write(buffer, 0, byteCount);
                        }
                        // MemoryStream.ToArray still returns the written bytes after Close.
                        uncompressedStream.Close();
                        return uncompressedStream.ToArray();
                    }
                }
            }
        }

        #endregion
    }
}
