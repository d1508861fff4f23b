/*
 * Holds the shared state of one update run: the command-line settings, the local and remote app
 * versions, the temp folders and the trace logging. Assigning CmdInfo reads the local app's file
 * version and sets up file logging through the LogFile setter. Most other members read straight
 * through _cmdInfo, so they fail with a NullReferenceException until a CmdInfo has been assigned;
 * IsCmdReady checks this first. Download URLs come from formatting UrlTemplate, and WebClients are
 * reset with no-cache headers. Logging goes through the process-wide Trace.Listeners collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Windows.Forms;
using Updater.Model;
using Updater.Util;

namespace Updater.Update
{
    /// <summary>
    /// 更新上下文
    /// </summary>
    public class UpdateContext
    {
        // 命令行信息
        private CmdInfo _cmdInfo;

        // 控制台日志跟踪器
        private ConsoleTraceListener _consoleTraceListener;

        // 日志文件
        private string _logFile;

        // 文件日志跟踪器
        private TraceListener _traceListener;

        // 更新的文件目录
        private string _updateNewFilePath;

        // 备份的文件目录
        private string _updateBackupFilePath;

        // 本地主程序的版本
        private Version _localAppVersion;

        // 远程主程序的更新信息
        private UpdateInfo _updateInfo;

        /// <summary>
        /// Kept apart from _updateInfo; nothing in this class parses this text or fills UpdateInfo
        /// from it.
        /// </summary>
        private string _updateInfoTextContent;

        /// <summary>
        /// 命令行信息
        /// </summary>
        public CmdInfo CmdInfo
        {
            get { return _cmdInfo; }
            set
            {
                // Assigning null is ignored, so an existing CmdInfo cannot be cleared this way.
                if (value == null)
                    return;

                _cmdInfo = value;

                // The version and log file are refreshed on every non-null assignment. LogFile
                // goes through its own setter, so the file listener is rebuilt only when the path
                // text changes.
                LocalAppVersion = Toolkit.GetFileVersion(_cmdInfo.AppFullFileName);
                LogFile = _cmdInfo.LogFile;
            }
        }

        /// <summary>
        /// 本地主程序的版本
        /// </summary>
        public Version LocalAppVersion
        {
            get { return _localAppVersion; }
            private set { _localAppVersion = value; }
        }

        /// <summary>
        /// 远程主程序的更新信息
        /// </summary>
        public UpdateInfo UpdateInfo
        {
            get { return _updateInfo; }
            internal set { _updateInfo = value; }
        }

        /// <summary>
        /// 应用程序根目录
        /// </summary>
        public string ApplicationDirectory
        {
            get { return _cmdInfo.AppRootPath; }
        }

        /// <summary>
        /// 远程主程序的版本
        /// </summary>
        public Version RemoteAppVersion
        {
            // A new Version is built on every read, and it throws if AppVersion is not in a
            // parseable version format.
            get { return _updateInfo == null ? null : new Version(_updateInfo.AppVersion); }
        }

        /// <summary>
        /// 更新信息文本内容
        /// </summary>
        public string UpdateInfoTextContent
        {
            get { return _updateInfoTextContent; }
            set { _updateInfoTextContent = value; }
        }

        /// <summary>
        /// 日志文件
        /// </summary>
        public string LogFile
        {
            get { return _logFile; }
            set
            {
                // Returning early on an equal path avoids removing and re-adding a listener for
                // the same file.
                if (string.Equals(_logFile, value)) return;

                _logFile = value;

                // The old listener is removed before the empty check, so assigning null or an
                // empty string turns file logging off.
                if (_traceListener != null)
                    Trace.Listeners.Remove(_traceListener);

                if (string.IsNullOrEmpty(_logFile))
                    return;

                if (!Path.IsPathRooted(_logFile))
                    _logFile = Path.Combine(Application.StartupPath, _logFile);

                var dir = Path.GetDirectoryName(_logFile);
                // Makes sure the log folder exists before the listener opens the file; an existing
                // folder is left as it is.
                Directory.CreateDirectory(dir);

                _traceListener = new LogerTraceListener(_logFile);
                Trace.Listeners.Add(_traceListener);

                // This is a global Trace setting: every trace write in the process is now flushed
                // at once.
                Trace.AutoFlush = true;
            }
        }

        /// <summary>
        /// 多线程下载数量
        /// </summary>
        public int MultipleDownloadCount
        {
            get { return _cmdInfo.MultipleDownloadCount; }
        }

        /// <summary>
        /// 最大重试下载次数
        /// </summary>
        public int MaxRetryDownloadCount
        {
            get { return _cmdInfo.MaxRetryDownloadCount; }
        }

        /// <summary>
        /// 更新临时目录
        /// </summary>
        public string UpdateTempRoot
        {
            get { return _cmdInfo.UpdateTempRoot; }
        }

        /// <summary>
        /// 更新新文件目录
        /// </summary>
        public string UpdateNewFilePath
        {
            // Computed once and cached, so a later CmdInfo with a different UpdateTempRoot does
            // not change it. For example, a root of C:\Temp\Upd gives C:\Temp\Upd\Files.
            get { return _updateNewFilePath ?? (_updateNewFilePath = Path.Combine(UpdateTempRoot, "Files")); }
        }

        /// <summary>
        /// 更新备份文件目录
        /// </summary>
        public string UpdateBackupFilePath
        {
            get { return _updateBackupFilePath ?? (_updateBackupFilePath = Path.Combine(UpdateTempRoot, "Backup")); }
        }

        /// <summary>
        /// 判断命令是否已经准备好
        /// </summary>
        public bool IsCmdReady()
        {
            // Only the template and the head file name are checked; AppFullFileName and the temp
            // root are not.
            return _cmdInfo != null &&
                   !string.IsNullOrEmpty(_cmdInfo.UrlTemplate) &&
                   !string.IsNullOrEmpty(_cmdInfo.HeadXmlFileName);
        }

        /// <summary>
        /// 获取获取远程包的下载Url
        /// </summary>
        public string GetRemotePackageUrl(string pkgFileName)
        {
            // UrlTemplate is a composite format string with {0} as the slot for the file name, so
            // "pkg/{0}" with "a.zip" gives "pkg/a.zip". Any other unescaped brace makes
            // string.Format throw a FormatException.
            return string.Format(_cmdInfo.UrlTemplate, pkgFileName);
        }

        /// <summary>
        /// 获取获取远程版本清单文件的下载Url
        /// </summary>
        public string GetRemoteHeadXmlUrl()
        {
            return string.Format(_cmdInfo.UrlTemplate, _cmdInfo.HeadXmlFileName);
        }

        /// <summary>
        /// 重置下载Client
        /// </summary>
        public virtual void ResetWebClient(WebClient client)
        {
            // Headers are cleared first, so a reused client does not build up duplicate headers.
            // Being virtual, this lets subclasses change the headers that CreateWebClient applies.
            client.Headers.Clear();
            client.Headers.Add(HttpRequestHeader.UserAgent, @"Updater/" + WUpdater.UpdaterClientVersion);

            client.Headers.Add(HttpRequestHeader.IfNoneMatch, @"Updater/" + WUpdater.UpdaterClientVersion);

            client.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            client.Headers.Add(HttpRequestHeader.Pragma, @"no-cache");
        }

        /// <summary>
        /// 创建一个空闲的下载客户端
        /// </summary>
        public WWebClient CreateWebClient()
        {
            {
                var webClient = new WWebClient();
                ResetWebClient(webClient);
                webClient.IsFree = true;
                return webClient;
            }
        }

        /// <summary>
        /// 启用控制台日志
        /// </summary>
        public void EnableConsoleLogger(bool enable)
        {
            // Enabling twice adds only one listener, and disabling when there is none does
            // nothing.
            if (enable)
            {
                if (_consoleTraceListener != null)
                    return;

                // Passing true makes the listener write to standard error instead of standard
                // output.
                _consoleTraceListener = new ConsoleTraceListener(true);
                _consoleTraceListener.TraceOutputOptions = TraceOptions.DateTime;
                Trace.Listeners.Add(_consoleTraceListener);
            }
            else
            {
                if (_consoleTraceListener != null)
                {
                    Trace.Listeners.Remove(_consoleTraceListener);
                    _consoleTraceListener = null;
                }
            }
        }

        public void RunUpdatedApp()
        {
            // The app is started only when the flag is set, and it uses the same AppFullFileName
            // that the local version was read from.
            if (_cmdInfo.ExecuteAfterUpdated)
            {
                Process.Start(_cmdInfo.AppFullFileName);
            }
        }
    }
}
