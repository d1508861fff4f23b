// Stand-ins: the fork's helper types that the SharpZipLib package does not hold, with the members
// that ZipFile.cs calls.
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace FenreNo.SharpZipLib.Zip
{
    /// <summary>
    /// Counts what a test of an archive has seen.
    /// </summary>
    public class TestStatus
    {
        private long bytesTested;

        public int ErrorCount { get; private set; }

        public void AddBytesTested(long count)
        {
            bytesTested += count;
        }
    }

    /// <summary>
    /// The position of an entry in an archive.
    /// </summary>
    public sealed class EntryIndex
    {
        public EntryIndex(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    /// <summary>
    /// Reads a list of entries one after another.
    /// </summary>
    public class EntryCursor
    {
        private readonly IList entries;
        private int position;

        public EntryCursor(IList entries)
        {
            this.entries = entries;
        }

        public object ReadCurrent()
        {
            return entries[position++];
        }

        public int GetCount()
        {
            return entries.Count;
        }
    }

    /// <summary>
    /// One entry's window (offset and length) on the archive's stream.
    /// </summary>
    public class StreamHandle : System.IDisposable
    {
        private readonly Stream stream;
        private readonly EntryIndex entryIndex;
        private long offset;
        private long length;

        public StreamHandle(Stream stream, EntryIndex entryIndex)
        {
            this.stream = stream;
            this.entryIndex = entryIndex;
        }

        public EntryIndex GetEntryIndex() { return entryIndex; }
        public long GetOffset() { return offset; }
        public void SetOffset(long value) { offset = value; }
        public long GetSize() { return length; }
        public void SetLength(long value) { length = value; }

        /// <summary>
        /// The archive's stream, placed at the start of the window.
        /// </summary>
        public Stream Open()
        {
            stream.Position = offset;
            return stream;
        }

        /// <summary>
        /// A thread-safe wrapper around the archive's stream.
        /// </summary>
        public Stream GetWrapper()
        {
            return Stream.Synchronized(stream);
        }

        /// <summary>
        /// A copy of the window's bytes.
        /// </summary>
        public Stream GetInputStream()
        {
            var data = new byte[length];
            StreamUtils.ReadFully(Open(), data);
            return new MemoryStream(data, false);
        }

        /// <summary>
        /// A deflater writing at the start of the window.
        /// </summary>
        public Stream GetOutputStream()
        {
            return new DeflaterOutputStream(Open());
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Writes the entries of an archive being updated: each entry's data comes from its own source
    /// stream, in the order of the list of updates.
    /// </summary>
    public class ArchiveUpdater
    {
        private readonly Stream output;
        private readonly IList updates;
        private readonly IList sources;
        private bool dirty;

        public ArchiveUpdater(Stream output, IList updates, IList sources)
        {
            this.output = output;
            this.updates = updates;
            this.sources = sources;
        }

        public int GetUpdateIndex(ZipEntry entry)
        {
            return updates.IndexOf(entry);
        }

        public void SetUpdateDirty(bool value)
        {
            dirty = value;
        }

        public void WriteEntryDescriptor(bool zip64, DescriptorData data)
        {
            WriteLEInt(ZipConstants.DataDescriptorSignature);
            WriteLEInt((int)data.Crc);
            WriteSize(zip64, data.CompressedSize);
            WriteSize(zip64, data.Size);
        }

        public void WriteLocalHeaderData(long crc, long compressedSize, long size, byte[] name)
        {
            WriteLEInt((int)crc);
            WriteLEInt((int)compressedSize);
            WriteLEInt((int)size);
            output.Write(name, 0, name.Length);
        }

        /// <summary>
        /// Copies count bytes of an update's source, from offset on, to the output; returns the
        /// number of bytes copied.
        /// </summary>
        public long ReadUpdateData(int updateIndex, long offset, int count, int bufferSize)
        {
            var source = (Stream)sources[updateIndex];
            source.Position = offset;
            var buffer = new byte[bufferSize];
            long copied = 0;
            int read;
            while (copied < count && (read = source.Read(buffer, 0, (int)System.Math.Min(bufferSize, count - copied))) > 0)
            {
                output.Write(buffer, 0, read);
                copied += read;
            }
            return copied;
        }

        public void SkipUpdateBytes(int count)
        {
            output.Seek(count, SeekOrigin.Current);
        }

        private void WriteSize(bool zip64, long value)
        {
            if (zip64)
            {
                WriteLEInt((int)value);
                WriteLEInt((int)(value >> 32));
            }
            else
            {
                WriteLEInt((int)value);
            }
        }

        private void WriteLEInt(int value)
        {
            output.Write(System.BitConverter.GetBytes(value), 0, 4);
        }
    }
}
