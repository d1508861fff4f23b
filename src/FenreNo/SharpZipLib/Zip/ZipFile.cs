using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

using FenreNo.SharpZipLib.Checksums;
using FenreNo.SharpZipLib.Core;
using FenreNo.SharpZipLib.Encryption;

namespace FenreNo.SharpZipLib.Zip
{
	public partial class ZipFile : IEnumerable, IDisposable
	{
		/// <summary>
		/// Every helper here takes plain objects and casts them. A value of the wrong type throws
		/// InvalidCastException at the cast, and null fails on the first member access. NoInlining
		/// keeps each helper a separate frame in stack traces.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsFileEntry(object b) {{
				return ((ZipEntry)b).IsFile;
			}
}
		/// <summary>
		/// Feeds bytes offset to offset+count-1 into the running CRC. All of an entry's data must
		/// pass through here before GetCrcValue is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateChecksum(object b, object e, int offset, int count) {{
				((Crc32)b).Update(((byte[])e), offset, count);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddTestedBytes(object b, long e) {{
				((TestStatus)b).AddBytesTested(e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadStream(object b, object e, int o, int s) {{
				// Stream.Read may return fewer bytes than requested, and returns 0 only at end of
				// stream. Callers must loop until they have the count they need.
				return ((Stream)b).Read(((byte[])e), o, s);
			}
}
		/// <summary>
		/// The entry CRC and Crc32.Value are both longs. A CRC above 0x7FFFFFFF therefore compares
		/// equal without any sign extension.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntryCrc(object b) {{
				return ((ZipEntry)b).Crc;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetCrcValue(object b) {{
				return ((Crc32)b).Value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryFlags(object b) {{
				return ((ZipEntry)b).Flags;
			}
}
		/// <summary>
		/// Zip64 is required once a size or offset no longer fits in 32 bits, that is, above
		/// 0xFFFFFFFF.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool LocalHeaderNeedsZip64(object b) {{
				return ((ZipEntry)b).LocalHeaderRequiresZip64;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteEntryDescriptor(object b, bool e, object o) {{
				((ArchiveUpdater)b).WriteEntryDescriptor(e, (DescriptorData)o);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorCrc(object b) {{
				return ((DescriptorData)b).Crc;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorCompressedSize(object b) {{
				return ((DescriptorData)b).CompressedSize;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntrySize(object b) {{
				return ((ZipEntry)b).Size;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorSize(object b) {{
				return ((DescriptorData)b).Size;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetErrorCount(object b) {{
				return ((TestStatus)b).ErrorCount;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntryOffset(object b) {{
				return ((ZipEntry)b).Offset;
			}
}
		/// <summary>
		/// Returns the new absolute position. Throws NotSupportedException on a stream that cannot
		/// seek, as does setting Position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long SeekStream(object b, long e, SeekOrigin o) {{
				return ((Stream)b).Seek(e, o);
			}
}
		/// <summary>
		/// Unlike ReadStream, this expects the whole buffer to be filled in one call. Running short
		/// of data is an error, not a short count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReadFullyFrom(object b, object e) {{
				StreamUtils.ReadFully(((Stream)b), ((byte[])e));
			}
}
		/// <summary>
		/// A true result also positions the reader on that block's data, which is where
		/// ReadExtraLong and GetExtraReadIndex then work.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasExtraField(object b, int headerID) {{
				return ((ZipExtraData)b).Find(headerID);
			}
}
		/// <summary>
		/// Only placeholders {0} and {1} have arguments. Any higher index throws FormatException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatText(object b, object e, object o) {{
				return string.Format(((string)b), e, o);
			}
}
		/// <summary>
		/// Reads 8 little-endian bytes at the current read index and advances that index by 8. The
		/// reader must first be positioned on a block by HasExtraField.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long ReadExtraLong(object b) {{
				return ((ZipExtraData)b).ReadLong();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntryMethodSupported(object b) {{
				return ((ZipEntry)b).IsCompressionMethodSupported();
			}
}
		/// <summary>
		/// Flag bit 0x800 selects UTF-8 for the name bytes. Without it the default code page is
		/// used, so the same flags must be passed as when encoding.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DecodeEntryName(int flags, object b) {{
				return ZipConstants.ConvertToStringExt(flags, ((byte[])b));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsDirectoryEntry(object b) {{
				return ((ZipEntry)b).IsDirectory;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsValidEntryName(object b, bool relaxed) {{
				return ZipNameTransform.IsValidName(((string)b), relaxed);
			}
}
		/// <summary>
		/// Monitor.Exit must run on the thread that entered the lock on this same object. Otherwise
		/// it throws SynchronizationLockException. Each Exit releases one Enter, so nested entries
		/// need one call apiece.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ExitLock(object b) {{
				System.Threading.Monitor.Exit(b);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFactoryNameTransform(object b) {{
				return ((IEntryFactory)b).NameTransform;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFactoryNameTransform(object b, object e) {{
				((IEntryFactory)b).NameTransform = ((INameTransform)e);
			}
}
		/// <summary>
		/// Returns the zero-based index at which the item was stored, which equals the previous
		/// Count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int AppendItem(object b, object e) {{
				return ((ArrayList)b).Add(e);
			}
}
		/// <summary>
		/// Hashtable.Add throws ArgumentException when the key is already present and
		/// ArgumentNullException for a null key. Check with HasKey first if duplicates can occur.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddKeyValue(object b, object e, object o) {{
				((Hashtable)b).Add(e, o);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetItemCount(object b) {{
				return ((ArrayList)b).Count;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearTable(object b) {{
				((Hashtable)b).Clear();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadCursorCurrent(object b) {{
				return ((EntryCursor)b).ReadCurrent();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteLocalHeaderData(object b, long e, long o, long s, object @as) {{
				((ArchiveUpdater)b).WriteLocalHeaderData(e, o, s, ((byte[])@as));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeStream(object b) {{
				((IDisposable)b).Dispose();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetCursorCount(object b) {{
				return ((EntryCursor)b).GetCount();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenStreamHandle(object b) {{
				return ((StreamHandle)b).Open();
			}
}
		/// <summary>
		/// Index must be in 0 to Count-1. Any other value throws ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItemAt(object b, int e) {{
				return ((ArrayList)b)[e];
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemAt(object b, int e, object o) {{
				((ArrayList)b)[e] = o;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsCompressionSupported(CompressionMethod method) {{
				return ZipEntry.IsCompressionMethodSupported(method);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateFileEntry(object b, object e) {{
				return ((IEntryFactory)b).MakeFileEntry(((string)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUnicodeFlag(object b, bool value) {{
				((ZipEntry)b).IsUnicodeText = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCompressionMethod(object b, CompressionMethod value) {{
				((ZipEntry)b).CompressionMethod = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateFileEntryWithMode(object b, object e, bool useFileSystem) {{
				return ((IEntryFactory)b).MakeFileEntry(((string)e), useFileSystem);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateDirectoryEntry(object b, object e) {{
				return ((IEntryFactory)b).MakeDirectoryEntry(((string)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStreamByte(object b, byte e) {{
				((Stream)b).WriteByte(e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStreamWrapper(object b) {{
				return ((StreamHandle)b).GetWrapper();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamPosition(object b) {{
				return ((Stream)b).Position;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryOffset(object b, long value) {{
				((ZipEntry)b).Offset = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static EntryIndex GetHandleEntryIndex(object b) {
			return ((StreamHandle)b).GetEntryIndex();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCompressedSize(object b, long value) {{
				((ZipEntry)b).CompressedSize = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryCrc(object b, long value) {{
				((ZipEntry)b).Crc = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryFlags(object b, int value) {{
				((ZipEntry)b).Flags = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIsCrypted(object b, bool value) {{
				((ZipEntry)b).IsCrypted = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForceEntryZip64(object b) {{
				((ZipEntry)b).ForceZip64();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryVersion(object b) {{
				return ((ZipEntry)b).Version;
			}
}
		/// <summary>
		/// Packed MS-DOS date and time, with the time in the low 16 bits and the date in the high
		/// 16 bits. Seconds have 2-second resolution.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDosTime(object b) {{
				return ((ZipEntry)b).DosTime;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasEntryCrc(object b) {{
				return ((ZipEntry)b).HasCrc;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamOffset(object b, long e) {{
				((StreamHandle)b).SetOffset(e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetHandleLength(object b, long e) {{
				((StreamHandle)b).SetLength(e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object EncodeEntryName(int flags, object b) {{
				return ZipConstants.ConvertToArray(flags, ((string)b));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExtraData(object b) {{
				return ((ZipEntry)b).ExtraData;
			}
}
		/// <summary>
		/// Values appended after this call are collected and then stored under the tag given to
		/// AppendExtraField. For this reason the tag comes last.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BeginExtraEntry(object b) {{
				((ZipExtraData)b).StartNewEntry();
			}
}
		/// <summary>
		/// Appends 8 bytes, least significant first. For example, 0x0102030405060708 is written as
		/// 08 07 06 05 04 03 02 01.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendExtraLong(object b, long toAdd) {{
				((ZipExtraData)b).AddLeLong(toAdd);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendExtraField(object b, int headerID) {{
				((ZipExtraData)b).AddNewEntry(headerID);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool RemoveExtraField(object b, int headerID) {{
				return ((ZipExtraData)b).Delete(headerID);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExtraEntryData(object b) {{
				return ((ZipExtraData)b).GetEntryData();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetExtraData(object b, object e) {{
				((ZipEntry)b).ExtraData = ((byte[])e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStreamBytes(object b, object e, int o, int s) {{
				((Stream)b).Write(((byte[])e), o, s);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetExtraReadIndex(object b) {{
				return ((ZipExtraData)b).CurrentReadIndex;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntryZip64Forced(object b) {{
				return ((ZipEntry)b).IsZip64Forced();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CentralHeaderNeedsZip64(object b) {{
				return ((ZipEntry)b).CentralHeaderRequiresZip64;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEntryComment(object b) {{
				return ((ZipEntry)b).Comment;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetExternalAttributes(object b) {{
				return ((ZipEntry)b).ExternalFileAttributes;
			}
}
		/// <summary>
		/// Characters outside 0 to 127 are replaced with '?' when encoding, so non-ASCII text does
		/// not survive a round trip.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAsciiEncoding() {{
				return Encoding.ASCII;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object EncodeText(object b, object e) {{
				return ((Encoding)b).GetBytes(((string)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeArchiveStorage(object b) {{
				((IArchiveStorage)b).Dispose();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object TransformFileName(object b, object e) {{
				return ((INameTransform)b).TransformFile(((string)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object TransformDirectoryName(object b, object e) {{
				return ((INameTransform)b).TransformDirectory(((string)e));
			}
}
		/// <summary>
		/// For example, 4096 and 100 give 100.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSmallerValue(int b, int e) {{
				return Math.Min(b, e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamPosition(object b, long e) {{
				((Stream)b).Position = e;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasKey(object b, object e) {{
				return ((Hashtable)b).ContainsKey(e);
			}
}
		/// <summary>
		/// The Hashtable indexer returns null for a missing key rather than throwing. Use HasKey
		/// when a stored null must be told apart from an absent key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetValueByKey(object b, object e) {{
				return ((Hashtable)b)[e];
			}
}
		/// <summary>
		/// While IsStreamOwner is true, closing the deflater also closes the stream under it. Set
		/// it to false to keep that stream open for later writes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamOwnership(object b, bool value) {{
				((Compression.Streams.DeflaterOutputStream)b).IsStreamOwner = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOutputStream(object b) {
			return ((StreamHandle)b).GetOutputStream();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInputStream(object b) {
			return ((StreamHandle)b).GetInputStream();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDynamicSource(object b, object e, object o) {{
				return ((IDynamicDataSource)b).GetSource(((ZipEntry)e), ((string)o));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntrySize(object b, long value) {{
				((ZipEntry)b).Size = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddStreamHandle(object b, object e) {{
				((ZipFile)b).AddHandle(((StreamHandle)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FindEntryByName(object b, object e) {{
				return ((ZipFile)b).FindExistingEntry(((ZipEntry)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetUpdateIndex(object b, object e) {
			return ((ArchiveUpdater)b).GetUpdateIndex((ZipEntry)e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FileUpdateMode GetUpdateMode(object b) {{
				return ((IArchiveStorage)b).UpdateMode;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateTemporaryCopy(object b, object e) {{
				return ((IArchiveStorage)b).MakeTemporaryCopy(((Stream)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUpdateDirty(object b, bool e) {{
				((ArchiveUpdater)b).SetUpdateDirty(e);
			}
}
		/// <summary>
		/// Close calls Dispose, so calling both on one stream is redundant.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseStream(object b) {{
				((Stream)b).Close();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenDirectUpdate(object b, object e) {{
				return ((IArchiveStorage)b).OpenForDirectUpdate(((Stream)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long ReadUpdateData(object b, int e, long o, int s, int @as) {
			return ((ArchiveUpdater)b).ReadUpdateData(e, o, s, @as);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SkipUpdateBytes(object b, int e) {
			((ArchiveUpdater)b).SkipUpdateBytes(e);
		}
		/// <summary>
		/// Shortens or extends the stream. Data past the new length is lost.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamLength(object b, long e) {{
				((Stream)b).SetLength(e);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FinalizeTemporaryArchive(object b) {{
				return ((IArchiveStorage)b).ConvertTemporaryToFinal();
			}
}
		/// <summary>
		/// ArrayList.Sort is not stable, so items that compare equal may change order. A null
		/// comparer falls back to each item's IComparable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SortItems(object b, object e) {{
				((ArrayList)b).Sort(((IComparer)e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTemporaryStream(object b) {{
				return ((IArchiveStorage)b).GetTemporaryOutput();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateArchiveFromStream(object b) {{
				return ZipFile.Create((Stream)b);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUseZip64(object b, UseZip64 value) {{
				((ZipFile)b).UseZip64 = value;
			}
}
		/// <summary>
		/// Array.Clone is shallow. A byte array comes back fully independent, but for an array of
		/// references the elements are shared with the original.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CloneArray(object b) {{
				return ((Array)b).Clone();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyEntryBytes(object b, object e) {{
				((ZipFile)b).ApplyBytes(((byte[])e));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItemEnumerator(object b) {{
				return ((ArrayList)b).GetEnumerator();
			}
}
		/// <summary>
		/// Current throws InvalidOperationException before the first MoveNext and after MoveNext
		/// has returned false. The ArrayList enumerator also throws once the list is changed during
		/// enumeration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEnumeratorCurrent(object b) {{
				return ((IEnumerator)b).Current;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool MoveEnumeratorNext(object b) {{
				return ((IEnumerator)b).MoveNext();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryPosition(object b, object e) {
			return ((ZipFile)b).IndexOfEntry((ZipEntry)e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetHandleSize(object b) {
			return ((StreamHandle)b).GetSize();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryCount(object b, int e) {
			((ZipFile)b).UpdateEntryCount(e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetHandleOffset(object b) {
			return ((StreamHandle)b).GetOffset();
		}
	}}
