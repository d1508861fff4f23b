// Stand-in: the rest of the fork's partial ZipFile, handing on to the SharpZipLib package's ZipFile.
using System;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace FenreNo.SharpZipLib.Zip
{
    public partial class ZipFile
    {
        private readonly ICSharpCode.SharpZipLib.Zip.ZipFile archive;
        private readonly ArrayList handles = new ArrayList();
        private int entryCount;

        private ZipFile(ICSharpCode.SharpZipLib.Zip.ZipFile archive)
        {
            this.archive = archive;
        }

        public static ZipFile Create(Stream outStream)
        {
            return new ZipFile(ICSharpCode.SharpZipLib.Zip.ZipFile.Create(outStream));
        }

        public UseZip64 UseZip64
        {
            get { return archive.UseZip64; }
            set { archive.UseZip64 = value; }
        }

        public IEnumerator GetEnumerator()
        {
            return archive.GetEnumerator();
        }

        /// <summary>
        /// Closes the handles opened on the archive, then the archive.
        /// </summary>
        public void Dispose()
        {
            foreach (StreamHandle handle in handles)
            {
                handle.Dispose();
            }
            handles.Clear();
            archive.Close();
        }

        internal void AddHandle(StreamHandle handle)
        {
            handles.Add(handle);
        }

        internal int IndexOfEntry(ZipEntry entry)
        {
            return archive.FindEntry(entry.Name, true);
        }

        internal ZipEntry FindExistingEntry(ZipEntry entry)
        {
            int index = IndexOfEntry(entry);
            return index < 0 ? null : archive[index];
        }

        /// <summary>
        /// Stores the bytes as the archive's comment.
        /// </summary>
        internal void ApplyBytes(byte[] bytes)
        {
            archive.BeginUpdate();
            archive.SetComment(ZipStrings.ConvertToString(bytes));
            archive.CommitUpdate();
        }

        internal void UpdateEntryCount(int count)
        {
            entryCount = count;
        }
    }
}
