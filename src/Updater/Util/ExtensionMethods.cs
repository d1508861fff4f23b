/*
 * Shared helpers used across the updater. They run an action over a sequence, turn byte counts
 * into short text with a scaled suffix, and turn flag enums into joined labels from the string
 * table. The size overloads for ulong, long and int all convert to double and reach the same
 * two-argument routine, where the default is two fractional digits. All user-visible text,
 * including format strings, suffixes and separators, comes from StringTable.
 */
using System;
using System.Collections.Generic;
using Localization;
using Updater.Model;

namespace Updater.Util
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Holds five suffixes, indexed by how many times the size was divided by 1024. The static
        /// constructor fills it once.
        /// </summary>
        private static readonly string[] _sizeDescriptionPrefix;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> predicate)
        {
            // Both arguments are checked before the loop, so a null action throws even when the
            // sequence is empty.
            if (enumerable == null)
            {
                throw new ArgumentNullException(StringTable.GetString(11434), StringTable.GetString(11458));
            }
            if (predicate == null)
            {
                throw new ArgumentNullException(StringTable.GetString(11500), StringTable.GetString(11522));
            }
            foreach (T current in enumerable)
            {
                predicate(current);
            }
        }

        #region ToDescription

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(double size)
        {
            return ToSizeDescription(size, 2);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(double size, int digits)
        {
            int num = 0;
            // The loop steps up a unit once the value passes 921.6, which is 90% of 1024. For
            // example, 1000 becomes about 0.98 at index 1, and 2048 becomes 2 at index 1. It stops
            // at the last suffix, so very large sizes keep growing in that unit. Negative sizes
            // never pass the threshold and stay at index 0.
            while (num < _sizeDescriptionPrefix.Length - 1 && size > 921.6)
            {
                size /= 1024.0;
                num++;
            }
            // When the value was not scaled, it uses its own fixed format and ignores digits.
            if (num == 0)
            {
                return size.ToString(StringTable.GetString(11562)) + _sizeDescriptionPrefix[num];
            }
            // The format is a fixed string followed by digits '0' characters, so digits 2 appends
            // "00" and digits 0 appends nothing. A negative digits value makes PadLeft throw
            // ArgumentOutOfRangeException.
            return size.ToString(StringTable.GetString(11570) + string.Empty.PadLeft(digits, '0')) + _sizeDescriptionPrefix[num];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(ulong size)
        {
            return ToSizeDescription((double)size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(ulong size, int digits)
        {
            return ToSizeDescription((double)size, digits);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(long size)
        {
            return ToSizeDescription((double)size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(long size, int digits)
        {
            return ToSizeDescription((double)size, digits);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(int size)
        {
            return ToSizeDescription((double)size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSizeDescription(int size, int digits)
        {
            return ToSizeDescription((double)size, digits);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToDisplayString(this FileVerificationLevel fv)
        {
            // None has its own label. Any other value collects one label for each of Version, Hash
            // and Size that is set, always in that order. A value with none of those bits set
            // returns an empty string.
            if (fv == FileVerificationLevel.None)
            {
                return StringTable.GetString(11580);
            }
            List<string> list = new List<string>();
            if ((fv & FileVerificationLevel.Version) == FileVerificationLevel.Version)
            {
                list.Add(StringTable.GetString(11592));
            }
            if ((fv & FileVerificationLevel.Hash) == FileVerificationLevel.Hash)
            {
                list.Add(StringTable.GetString(11600));
            }
            if ((fv & FileVerificationLevel.Size) == FileVerificationLevel.Size)
            {
                list.Add(StringTable.GetString(11610));
            }
            return string.Join(StringTable.GetString(11618), list.ToArray());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToDisplayString(this UpdateMethod fv)
        {
            // Zero, Ignore and Always are matched exactly and return before any flag is tested.
            // Only other values are split into labels.
            if (fv == 0)
            {
                return StringTable.GetString(11580);
            }
            if (fv == UpdateMethod.Ignore)
            {
                return StringTable.GetString(11624);
            }
            if (fv == UpdateMethod.Always)
            {
                return StringTable.GetString(11632);
            }
            List<string> list = new List<string>();
            // Labels are added in the order SkipIfExists, SkipIfNotExist, VersionCompare and
            // joined with the same separator as the verification labels.
            if (Toolkit.HasMethod(fv, UpdateMethod.SkipIfExists))
            {
                list.Add(StringTable.GetString(11644));
            }
            if (Toolkit.HasMethod(fv, UpdateMethod.SkipIfNotExist))
            {
                list.Add(StringTable.GetString(11658));
            }
            if (Toolkit.HasMethod(fv, UpdateMethod.VersionCompare))
            {
                list.Add(StringTable.GetString(11674));
            }
            return string.Join(StringTable.GetString(11618), list.ToArray());
        }

        #endregion

        #region Static Constructor

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ExtensionMethods()
        {
            _sizeDescriptionPrefix = new string[]
            {
                StringTable.GetString(11686),
                StringTable.GetString(11692),
                StringTable.GetString(11700),
                StringTable.GetString(11708),
                StringTable.GetString(11716)
            };
        }

        #endregion
    }
}
