// Stand-in: the names that ZipFile.cs takes from the rest of FenreNo.SharpZipLib point at the
// SharpZipLib package, which holds those types.
global using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;
global using ZipExtraData = ICSharpCode.SharpZipLib.Zip.ZipExtraData;
global using ZipConstants = ICSharpCode.SharpZipLib.Zip.ZipConstants;
global using ZipNameTransform = ICSharpCode.SharpZipLib.Zip.ZipNameTransform;
global using IEntryFactory = ICSharpCode.SharpZipLib.Zip.IEntryFactory;
global using INameTransform = ICSharpCode.SharpZipLib.Core.INameTransform;
global using IDynamicDataSource = ICSharpCode.SharpZipLib.Zip.IDynamicDataSource;
global using IArchiveStorage = ICSharpCode.SharpZipLib.Zip.IArchiveStorage;
global using FileUpdateMode = ICSharpCode.SharpZipLib.Zip.FileUpdateMode;
global using UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64;
global using CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod;
global using DescriptorData = ICSharpCode.SharpZipLib.Zip.DescriptorData;
global using StreamUtils = ICSharpCode.SharpZipLib.Core.StreamUtils;
global using Compression = ICSharpCode.SharpZipLib.Zip.Compression;

// ZipFile.cs imports these namespaces of the fork; the package holds what they held.
namespace FenreNo.SharpZipLib.Core { }
namespace FenreNo.SharpZipLib.Encryption { }
