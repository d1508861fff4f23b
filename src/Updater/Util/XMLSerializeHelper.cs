/*
 * Converts objects to and from XML with XmlSerializer, using the runtime type for writing and T
 * for reading. Strings pass through UTF-8 in both directions, and one method writes straight to a
 * file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Updater.Util
{
    public static class XMLSerializeHelper
    {
        /// <summary>
        /// 从xml中读取指定的类型
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T XmlDeserializeFromString<T>(string content) where T : class
        {
            // Null or empty input returns null before any serializer is built.
            if (String.IsNullOrEmpty(content)) return null;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content))) {
                try {
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    return (T)xmlSerializer.Deserialize(stream);
                }
                catch (Exception ex) {
                    Trace.WriteLine("XmlDeserializeFromString Fail:" + ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// 将 objectToSerialize 的公共字段和属性序列化并保存到 fileName 指定的文件中
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void XmlSerializeToFile(object objectToSerialize, string fileName)
        {
            FileStream fs = null;
            // Creates the parent directory first; FileMode.Create then overwrites any existing
            // file.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            fs = new FileStream(fileName, FileMode.Create);

            try {
                new XmlSerializer(objectToSerialize.GetType()).Serialize(fs, objectToSerialize);
                fs.Close();
            }finally {
                if (fs != null) {
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// 将 objectToSerialize 的 public 字段和属性序列化
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string XmlSerialize(object objectToSerialize)
        {
            byte[] bytes = null;
            using (MemoryStream ms = new MemoryStream()) {
                new XmlSerializer(objectToSerialize.GetType()).Serialize(ms, objectToSerialize);
                bytes = ms.ToArray();
                // The bytes are decoded as UTF-8, matching XmlDeserializeFromString, which encodes
                // the string back to UTF-8 before reading it.
                return Encoding.UTF8.GetString(bytes);
            }
        }
    }
}
