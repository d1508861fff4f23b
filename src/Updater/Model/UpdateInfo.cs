/*
 * Describes one update as serializable data: name, version, package password, time, notes and a
 * list of PackageInfo entries. Clone makes a deep copy by writing the object to XML in memory and
 * reading it back, so the copy shares no list or package objects with the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Updater.Model
{
    [Serializable]
    public class UpdateInfo
    {
        /// <summary>
        /// App名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string PackagePassword { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 更新说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 更新包列表
        /// </summary>
        public List<PackageInfo> Packages { get; set; }
        public UpdateInfo()
        {
            // Starting with an empty list lets callers add packages without a null check.
            this.Packages = new List<PackageInfo>();
        }

        public UpdateInfo Clone()
        {
            // The runtime type is used, so a derived instance is recreated as that same type and
            // the as-cast still returns it.
            Type type = this.GetType();
            XmlSerializer mySerializer = new XmlSerializer(type);

            MemoryStream mem = new MemoryStream();

            try
            {
                mySerializer.Serialize(mem, this);
                mem.Flush();

                // Rewinding is needed because Serialize leaves the position at the end, where
                // Deserialize would find no XML and throw.
                mem.Seek(0, SeekOrigin.Begin);
                var clone = mySerializer.Deserialize(mem);
                return clone as UpdateInfo;
            }
            finally
            {
                // The stream is released whether serializing succeeds or throws; any exception
                // still reaches the caller.
                if (mem != null) mem.Dispose();
            }
        }
    }
}
