/*
 * Describes one package of the remote manifest and tracks its download at run time. The manifest
 * fields are XML-serialized. Members marked XmlIgnore are left out of the XML, so a manifest read
 * back has them at their defaults. SourceUri and LocalSavePath are computed from Context on each
 * read. Context must therefore be set before they or IsLocalFileValid are used; with Context null
 * they throw NullReferenceException.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Updater.Update;

namespace Updater.Model
{
    /// <summary>
    /// 远程清单中的一个更新包
    /// </summary>
    [Serializable]
    public class PackageInfo
    {
        /// <summary>
        /// 文件相对路径
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 更新包文件名
        /// </summary>
        public string PackageName { get; set; }
        public UpdateMethod Method { get; set; }
        public FileVerificationLevel VerificationLevel { get; set; }
        public string FileHash { get; set; }
        public string Version { get; set; }
        public long FileSize { get; set; }
        public long PackageSize { get; set; }

        [XmlIgnore]
        public UpdateContext Context { get; set; }
        [XmlIgnore]
        public int Id { get; set; }
        [XmlIgnore]
        public Exception LastError { get; set; }
        [XmlIgnore]
        public int RetryCount { get; private set; }
        [XmlIgnore]
        public bool IsDownloading { get; set; }
        [XmlIgnore]
        public bool IsDownloaded { get; set; }
        [XmlIgnore]
        public long DownloadedSize { get; set; }
        [XmlIgnore]
        public string BackupFileName { get; set; }

        /// <summary>
        /// 下载地址
        /// </summary>
        public string SourceUri
        {
            get { return Context.GetRemotePackageUrl(PackageName); }
        }

        /// <summary>
        /// 更新包在临时目录中的保存路径
        /// </summary>
        public string LocalSavePath
        {
            get { return Path.Combine(Context.UpdateTempRoot, PackageName); }
        }

        /// <summary>
        /// 已下载的更新包存在，且大小已知时与之相符
        /// </summary>
        public bool IsLocalFileValid
        {
            get
            {
                var file = new FileInfo(LocalSavePath);
                // A PackageSize of 0 or less counts as unknown, so any existing file passes; with
                // PackageSize 7, a 7-byte file passes and a 6-byte one fails.
                return file.Exists && (PackageSize <= 0 || file.Length == PackageSize);
            }
        }

        public void IncreaseFailureCounter()
        {
            RetryCount++;
        }
    }
}
