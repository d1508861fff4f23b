/*
 * Static ZipFile members that each take loosely typed object arguments, cast them to one concrete
 * type such as ZipEntry, Stream, ArrayList, Hashtable, ZipExtraData, StreamHandle, ArchiveUpdater
 * or IArchiveStorage, and forward to a single member of that type. They return the member's result
 * either as object or as a primitive. No state is held here: whatever changes lives in the objects
 * passed in, so a value set through one helper is read back through its matching getter on the
 * same object. Every helper is marked NoInlining, so the JIT keeps each as its own call instead of
 * folding it into the caller.
 */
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
		/// Reads ZipEntry.IsFile. The cast throws InvalidCastException when entry is another type,
		/// and the property access throws NullReferenceException when entry is null. Every helper
		/// below that forwards to an instance member follows the same pattern.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsFileEntry(object entry) {{
				return ((ZipEntry)entry).IsFile;
			}
}
		/// <summary>
		/// Feeds count bytes of buffer, starting at offset, into the running Crc32. GetCrcValue
		/// later reads the total accumulated on that same crc object, so all updates must happen
		/// before that read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateChecksum(object crc, object buffer, int offset, int count) {{
				((Crc32)crc).Update(((byte[])buffer), offset, count);
			}
}
		/// <summary>
		/// Adds count to the tested-byte total kept by a TestStatus object. GetErrorCount reads a
		/// different figure from the same object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddTestedBytes(object status, long count) {{
				((TestStatus)status).AddBytesTested(count);
			}
}
		/// <summary>
		/// Returns what Stream.Read returns: the number of bytes actually stored in buffer. This
		/// may be fewer than count and is 0 once the stream is exhausted, so one call does not
		/// guarantee a full buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadStream(object stream, object buffer, int offset, int count) {{
				return ((Stream)stream).Read(((byte[])buffer), offset, count);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntryCrc(object entry) {{
				return ((ZipEntry)entry).Crc;
			}
}
		/// <summary>
		/// Returned as long, matching GetEntryCrc and GetDescriptorCrc, so the three results can be
		/// compared without conversion.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetCrcValue(object crc) {{
				return ((Crc32)crc).Value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryFlags(object entry) {{
				return ((ZipEntry)entry).Flags;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool LocalHeaderNeedsZip64(object entry) {{
				return ((ZipEntry)entry).LocalHeaderRequiresZip64;
			}
}
		/// <summary>
		/// Passes zip64 through unchanged. The data argument must be a DescriptorData, the same
		/// type read by GetDescriptorCrc, GetDescriptorCompressedSize and GetDescriptorSize.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteEntryDescriptor(object updater, bool zip64, object data) {{
				((ArchiveUpdater)updater).WriteEntryDescriptor(zip64, (DescriptorData)data);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorCrc(object data) {{
				return ((DescriptorData)data).Crc;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorCompressedSize(object data) {{
				return ((DescriptorData)data).CompressedSize;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntrySize(object entry) {{
				return ((ZipEntry)entry).Size;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDescriptorSize(object data) {{
				return ((DescriptorData)data).Size;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetErrorCount(object status) {{
				return ((TestStatus)status).ErrorCount;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetEntryOffset(object entry) {{
				return ((ZipEntry)entry).Offset;
			}
}
		/// <summary>
		/// Returns the new absolute position reported by Stream.Seek. The offset is relative to
		/// origin; for example, SeekOrigin.End with -22 on a 100-byte stream yields 78.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long SeekStream(object stream, long offset, SeekOrigin origin) {{
				return ((Stream)stream).Seek(offset, origin);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReadFullyFrom(object stream, object buffer) {{
				StreamUtils.ReadFully(((Stream)stream), ((byte[])buffer));
			}
}
		/// <summary>
		/// Asks ZipExtraData whether it holds a field with the given numeric header ID.
		/// ReadExtraLong, GetExtraReadIndex and the other extra-data helpers below act on the same
		/// ZipExtraData type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasExtraField(object extraData, int headerID) {{
				return ((ZipExtraData)extraData).Find(headerID);
			}
}
		/// <summary>
		/// string.Format fills {0} and {1} from arg0 and arg1; for example, "{0} of {1}" with 3 and
		/// 5 gives "3 of 5". A format item with index 2 or higher throws FormatException, because
		/// only two arguments are supplied.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatText(object format, object arg0, object arg1) {{
				return string.Format(((string)format), arg0, arg1);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long ReadExtraLong(object extraData) {{
				return ((ZipExtraData)extraData).ReadLong();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntryMethodSupported(object entry) {{
				return ((ZipEntry)entry).IsCompressionMethodSupported();
			}
}
		/// <summary>
		/// Forwards the flags unchanged together with the raw name bytes. EncodeEntryName goes the
		/// other way and takes the same kind of flags argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DecodeEntryName(int flags, object data) {{
				return ZipConstants.ConvertToStringExt(flags, ((byte[])data));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsDirectoryEntry(object entry) {{
				return ((ZipEntry)entry).IsDirectory;
			}
}
		/// <summary>
		/// The relaxed flag is handed to ZipNameTransform.IsValidName as is. A null name reaches
		/// that static method rather than failing at the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsValidEntryName(object name, bool relaxed) {{
				return ZipNameTransform.IsValidName(((string)name), relaxed);
			}
}
		/// <summary>
		/// Monitor.Exit releases one acquisition of lockObject's monitor. It throws
		/// SynchronizationLockException unless the calling thread holds that monitor, so it must
		/// follow a matching Monitor.Enter on the same object and thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ExitLock(object lockObject) {{
				System.Threading.Monitor.Exit(lockObject);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFactoryNameTransform(object factory) {{
				return ((IEntryFactory)factory).NameTransform;
			}
}
		/// <summary>
		/// Replaces the factory's name transform, which GetFactoryNameTransform reads back. Used
		/// together, the two can save the current transform, swap in another and restore the saved
		/// one afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFactoryNameTransform(object factory, object transform) {{
				((IEntryFactory)factory).NameTransform = ((INameTransform)transform);
			}
}
		/// <summary>
		/// ArrayList.Add returns the zero-based index where the item was stored, which equals the
		/// count before the add; adding to a 4-item list returns 4.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int AppendItem(object list, object item) {{
				return ((ArrayList)list).Add(item);
			}
}
		/// <summary>
		/// Hashtable.Add throws ArgumentException when the key is already present and
		/// ArgumentNullException when it is null. HasKey can test for the key beforehand.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddKeyValue(object table, object key, object value) {{
				((Hashtable)table).Add(key, value);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetItemCount(object list) {{
				return ((ArrayList)list).Count;
			}
}
		/// <summary>
		/// Clears every key and value from the Hashtable. Any results from earlier GetValueByKey
		/// calls stay valid because the values themselves are untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearTable(object table) {{
				((Hashtable)table).Clear();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadCursorCurrent(object cursor) {{
				return ((EntryCursor)cursor).ReadCurrent();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteLocalHeaderData(object updater, long crc, long compressedSize, long size, object name) {{
				((ArchiveUpdater)updater).WriteLocalHeaderData(crc, compressedSize, size, ((byte[])name));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeStream(object stream) {{
				((IDisposable)stream).Dispose();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetCursorCount(object cursor) {{
				return ((EntryCursor)cursor).GetCount();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenStreamHandle(object handle) {{
				return ((StreamHandle)handle).Open();
			}
}
		/// <summary>
		/// The ArrayList indexer throws ArgumentOutOfRangeException for a negative index or one not
		/// less than GetItemCount. For a 3-item list, valid indexes are 0 to 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItemAt(object list, int index) {{
				return ((ArrayList)list)[index];
			}
}
		/// <summary>
		/// Replaces the item at an existing index without growing the list. An index equal to
		/// GetItemCount throws instead of appending, so new items go through AppendItem.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemAt(object list, int index, object item) {{
				((ArrayList)list)[index] = item;
			}
}
		/// <summary>
		/// Checks a bare CompressionMethod value through the static ZipEntry test.
		/// IsEntryMethodSupported, by contrast, asks an existing entry about its own method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsCompressionSupported(CompressionMethod method) {{
				return ZipEntry.IsCompressionMethodSupported(method);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateFileEntry(object factory, object fileName) {{
				return ((IEntryFactory)factory).MakeFileEntry(((string)fileName));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUnicodeFlag(object entry, bool value) {{
				((ZipEntry)entry).IsUnicodeText = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCompressionMethod(object entry, CompressionMethod value) {{
				((ZipEntry)entry).CompressionMethod = value;
			}
}
		/// <summary>
		/// Forwards useFileSystem to the two-argument MakeFileEntry overload, whereas
		/// CreateFileEntry calls the one-argument overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateFileEntryWithMode(object factory, object fileName, bool useFileSystem) {{
				return ((IEntryFactory)factory).MakeFileEntry(((string)fileName), useFileSystem);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateDirectoryEntry(object factory, object directoryName) {{
				return ((IEntryFactory)factory).MakeDirectoryEntry(((string)directoryName));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStreamByte(object stream, byte value) {{
				((Stream)stream).WriteByte(value);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStreamWrapper(object handle) {{
				return ((StreamHandle)handle).GetWrapper();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamPosition(object stream) {{
				return ((Stream)stream).Position;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryOffset(object entry, long value) {{
				((ZipEntry)entry).Offset = value;
			}
}
		/// <summary>
		/// Unlike the other helpers it is private, and it returns the EntryIndex type directly
		/// rather than object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static EntryIndex GetHandleEntryIndex(object handle) {
			return ((StreamHandle)handle).GetEntryIndex();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCompressedSize(object entry, long value) {{
				((ZipEntry)entry).CompressedSize = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryCrc(object entry, long value) {{
				((ZipEntry)entry).Crc = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryFlags(object entry, int value) {{
				((ZipEntry)entry).Flags = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIsCrypted(object entry, bool value) {{
				((ZipEntry)entry).IsCrypted = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForceEntryZip64(object entry) {{
				((ZipEntry)entry).ForceZip64();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryVersion(object entry) {{
				return ((ZipEntry)entry).Version;
			}
}
		/// <summary>
		/// DosTime comes back as long even though it is a packed date and time value; the helper
		/// does not unpack it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetDosTime(object entry) {{
				return ((ZipEntry)entry).DosTime;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasEntryCrc(object entry) {{
				return ((ZipEntry)entry).HasCrc;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamOffset(object handle, long offset) {{
				((StreamHandle)handle).SetOffset(offset);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetHandleLength(object handle, long length) {{
				((StreamHandle)handle).SetLength(length);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object EncodeEntryName(int flags, object name) {{
				return ZipConstants.ConvertToArray(flags, ((string)name));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExtraData(object entry) {{
				return ((ZipEntry)entry).ExtraData;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BeginExtraEntry(object extraData) {{
				((ZipExtraData)extraData).StartNewEntry();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendExtraLong(object extraData, long toAdd) {{
				((ZipExtraData)extraData).AddLeLong(toAdd);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendExtraField(object extraData, int headerID) {{
				((ZipExtraData)extraData).AddNewEntry(headerID);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool RemoveExtraField(object extraData, int headerID) {{
				return ((ZipExtraData)extraData).Delete(headerID);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExtraEntryData(object extraData) {{
				return ((ZipExtraData)extraData).GetEntryData();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetExtraData(object entry, object extraData) {{
				((ZipEntry)entry).ExtraData = ((byte[])extraData);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStreamBytes(object stream, object buffer, int offset, int count) {{
				((Stream)stream).Write(((byte[])buffer), offset, count);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetExtraReadIndex(object extraData) {{
				return ((ZipExtraData)extraData).CurrentReadIndex;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntryZip64Forced(object entry) {{
				return ((ZipEntry)entry).IsZip64Forced();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CentralHeaderNeedsZip64(object entry) {{
				return ((ZipEntry)entry).CentralHeaderRequiresZip64;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEntryComment(object entry) {{
				return ((ZipEntry)entry).Comment;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetExternalAttributes(object entry) {{
				return ((ZipEntry)entry).ExternalFileAttributes;
			}
}
		/// <summary>
		/// Combined with EncodeText, any character outside ASCII is encoded as a single '?' byte
		/// (0x3F); for example, "é" becomes one 0x3F byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAsciiEncoding() {{
				return Encoding.ASCII;
			}
}
		/// <summary>
		/// Encoding.GetBytes returns a new array, and a null text throws ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object EncodeText(object encoding, object text) {{
				return ((Encoding)encoding).GetBytes(((string)text));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeArchiveStorage(object storage) {{
				((IArchiveStorage)storage).Dispose();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object TransformFileName(object transform, object name) {{
				return ((INameTransform)transform).TransformFile(((string)name));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object TransformDirectoryName(object transform, object name) {{
				return ((INameTransform)transform).TransformDirectory(((string)name));
			}
}
		/// <summary>
		/// Math.Min of two ints; for example, 4096 and 300 gives 300. This suits capping a read
		/// size at the bytes still remaining.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSmallerValue(int first, int second) {{
				return Math.Min(first, second);
			}
}
		/// <summary>
		/// Setting Position on a stream that cannot seek throws NotSupportedException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamPosition(object stream, long position) {{
				((Stream)stream).Position = position;
			}
}
		/// <summary>
		/// The Hashtable indexer returns null for a missing key, so this check is what tells a
		/// missing key apart from one stored with a null value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasKey(object table, object key) {{
				return ((Hashtable)table).ContainsKey(key);
			}
}
		/// <summary>
		/// Returns null, not an exception, when the key is absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetValueByKey(object table, object key) {{
				return ((Hashtable)table)[key];
			}
}
		/// <summary>
		/// Casts to DeflaterOutputStream, a narrower type than the Stream accepted by the other
		/// stream helpers. Passing a plain Stream therefore throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamOwnership(object stream, bool value) {{
				((Compression.Streams.DeflaterOutputStream)stream).IsStreamOwner = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOutputStream(object handle) {
			return ((StreamHandle)handle).GetOutputStream();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInputStream(object handle) {
			return ((StreamHandle)handle).GetInputStream();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDynamicSource(object source, object entry, object name) {{
				return ((IDynamicDataSource)source).GetSource(((ZipEntry)entry), ((string)name));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntrySize(object entry, long value) {{
				((ZipEntry)entry).Size = value;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddStreamHandle(object zipFile, object handle) {{
				((ZipFile)zipFile).AddHandle(((StreamHandle)handle));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FindEntryByName(object zipFile, object entry) {{
				return ((ZipFile)zipFile).FindExistingEntry(((ZipEntry)entry));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetUpdateIndex(object updater, object entry) {
			return ((ArchiveUpdater)updater).GetUpdateIndex((ZipEntry)entry);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FileUpdateMode GetUpdateMode(object storage) {{
				return ((IArchiveStorage)storage).UpdateMode;
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateTemporaryCopy(object storage, object stream) {{
				return ((IArchiveStorage)storage).MakeTemporaryCopy(((Stream)stream));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUpdateDirty(object updater, bool value) {{
				((ArchiveUpdater)updater).SetUpdateDirty(value);
			}
}
		/// <summary>
		/// Stream.Close also releases the stream's resources, so later reads, writes or seeks
		/// through the other helpers on it can throw ObjectDisposedException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseStream(object stream) {{
				((Stream)stream).Close();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenDirectUpdate(object storage, object stream) {{
				return ((IArchiveStorage)storage).OpenForDirectUpdate(((Stream)stream));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long ReadUpdateData(object updater, int updateIndex, long offset, int count, int bufferSize) {
			return ((ArchiveUpdater)updater).ReadUpdateData(updateIndex, offset, count, bufferSize);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SkipUpdateBytes(object updater, int count) {
			((ArchiveUpdater)updater).SkipUpdateBytes(count);
		}
		/// <summary>
		/// Stream.SetLength throws NotSupportedException on a stream that does not support both
		/// writing and seeking.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamLength(object stream, long length) {{
				((Stream)stream).SetLength(length);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FinalizeTemporaryArchive(object storage) {{
				return ((IArchiveStorage)storage).ConvertTemporaryToFinal();
			}
}
		/// <summary>
		/// ArrayList.Sort is not stable, so items the comparer rates equal may change relative
		/// order. A null comparer falls back to each element's IComparable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SortItems(object list, object comparer) {{
				((ArrayList)list).Sort(((IComparer)comparer));
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTemporaryStream(object storage) {{
				return ((IArchiveStorage)storage).GetTemporaryOutput();
			}
}
		/// <summary>
		/// Builds a ZipFile over the given stream through ZipFile.Create and returns it as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateArchiveFromStream(object stream) {{
				return ZipFile.Create((Stream)stream);
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUseZip64(object zipFile, UseZip64 value) {{
				((ZipFile)zipFile).UseZip64 = value;
			}
}
		/// <summary>
		/// Array.Clone makes a shallow copy: a new array whose elements are the same values or
		/// references. For a byte[] the bytes are copied, so changing the clone leaves the source
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CloneArray(object array) {{
				return ((Array)array).Clone();
			}
}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyEntryBytes(object zipFile, object bytes) {{
				((ZipFile)zipFile).ApplyBytes(((byte[])bytes));
			}
}
		/// <summary>
		/// Changing the ArrayList after taking this enumerator makes the next MoveNext throw
		/// InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetItemEnumerator(object list) {{
				return ((ArrayList)list).GetEnumerator();
			}
}
		/// <summary>
		/// Current is only valid after MoveNext has returned true. Before the first MoveNext, or
		/// after it has returned false, the ArrayList enumerator throws InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEnumeratorCurrent(object enumerator) {{
				return ((IEnumerator)enumerator).Current;
			}
}
		/// <summary>
		/// Returns false once it has moved past the last item, so a loop keeps calling it and
		/// reading GetEnumeratorCurrent until it reports false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool MoveEnumeratorNext(object enumerator) {{
				return ((IEnumerator)enumerator).MoveNext();
			}
}
		/// <summary>
		/// Returns a plain int from ZipFile.IndexOfEntry after casting entry to ZipEntry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetEntryPosition(object zipFile, object entry) {
			return ((ZipFile)zipFile).IndexOfEntry((ZipEntry)entry);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetHandleSize(object handle) {
			return ((StreamHandle)handle).GetSize();
		}
		/// <summary>
		/// Forwards count unchanged to ZipFile.UpdateEntryCount.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntryCount(object zipFile, int count) {
			((ZipFile)zipFile).UpdateEntryCount(count);
		}
		/// <summary>
		/// Reads the offset of a StreamHandle, the counterpart of SetStreamOffset, which sets it on
		/// the same kind of handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetHandleOffset(object handle) {
			return ((StreamHandle)handle).GetOffset();
		}
	}}
