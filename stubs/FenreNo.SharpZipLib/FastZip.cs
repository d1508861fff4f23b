// Stand-in: the fork's FastZip and FastZipEvents hand their work on to the SharpZipLib package.
namespace FenreNo.SharpZipLib.Zip
{
    public class FastZipEvents : ICSharpCode.SharpZipLib.Zip.FastZipEvents
    {
    }

    public class FastZip : ICSharpCode.SharpZipLib.Zip.FastZip
    {
        public FastZip(FastZipEvents events) : base(events)
        {
        }
    }
}
