// Stand-in: the fork's Crc32 hands on to the SharpZipLib package's Crc32.
using System;

namespace FenreNo.SharpZipLib.Checksums
{
    public sealed class Crc32
    {
        private readonly ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

        public long Value
        {
            get { return crc.Value; }
        }

        public void Update(byte[] buffer, int offset, int count)
        {
            crc.Update(new ArraySegment<byte>(buffer, offset, count));
        }
    }
}
