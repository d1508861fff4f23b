/*
 * Runs a self-update for an application: it downloads a remote update description, decides which
 * packages differ from the installed files, downloads and unzips them, and swaps them into the
 * application directory with a backup and rollback. One shared instance holds an UpdateContext and
 * three package lists that the steps fill and read in order. Start runs the steps one after
 * another on a background thread, while CheckUpdateSync runs only the first step on the caller's
 * thread. Progress, errors, a found update and the final result are reported to callers through
 * events rather than return values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Updater.Model;
using Updater.Model.Events;
using Updater.Util;
using ErrorEventArgs = Updater.Model.Events.ErrorEventArgs;

namespace Updater.Update
{
    /// <summary>
    /// 更新工作工具
    /// </summary>
    public class WUpdater
    {
        #region Version

        /// <summary>
        /// Holds the client version once it has been read; null or empty means it has not been read
        /// yet.
        /// </summary>
        private static string UpdaterClientVersionCache;
        public static string UpdaterClientVersion
        {
            get
            {
                // The first access reads the file version of the executing assembly, and later
                // calls return the cached text. An empty result would be read again on the next
                // access.
                if (string.IsNullOrEmpty(UpdaterClientVersionCache))
                {
                    UpdaterClientVersionCache = Toolkit.GetFileVersion(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
                }
                return UpdaterClientVersionCache;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// 进度报告
        /// </summary>
        public event EventHandler<ReportEventArgs> Report;
        /// <summary>
        /// 进度报告
        /// </summary>
        private void OnReport(string msg, int total = 0, int index = 0)
        {
            // Each raiser checks for subscribers first, so raising an event with no handlers does
            // nothing.
            if (this.Report != null)
            {
                this.Report(this, new ReportEventArgs() { Msg = msg, Total = total, Index = index });
            }
        }

        /// <summary>
        /// 更新包下载完成时事件
        /// </summary>
        public event EventHandler<CompleteEventArgs> Complete;
        /// <summary>
        /// 更新包下载完成时事件
        /// </summary>
        private void OnComplete(bool success)
        {
            if (this.Complete != null)
            {
                this.Complete(this, new CompleteEventArgs() { Success = success });
            }
        }

        /// <summary>
        /// 发送错误时事件
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;
        /// <summary>
        /// 发送错误时事件
        /// </summary>
        private void OnError(string msg, Exception ex)
        {
            if (this.Error != null)
            {
                this.Error(this, new ErrorEventArgs() { Exception = ex, Msg = msg });
            }
        }

        /// <summary>
        /// 发现新的版本
        /// </summary>
        public event EventHandler<UpdateFoundEventArgs> UpdateFound;
        /// <summary>
        /// 发现新的版本
        /// </summary>
        public void OnUpdateFound()
        {
            if (this.UpdateFound != null)
            {
                // Reads from Context.UpdateInfo and LocalAppVersion, so it is only meaningful
                // after LoadRemoteUpdateInfo has filled UpdateInfo. The update time is formatted
                // as year-month-day and 24-hour time.
                this.UpdateFound(this, new UpdateFoundEventArgs()
                {
                    LocalVersion = this.Context.LocalAppVersion.ToString(),
                    RemoteVersion = this.Context.UpdateInfo.AppVersion,
                    UpdateContent = this.Context.UpdateInfo.Description,
                    UpdateTime = this.Context.UpdateInfo.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    AppName = this.Context.UpdateInfo.AppName
                });
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Shared by every step and exposed through Context; callers set CmdInfo and other settings
        /// on it before starting.
        /// </summary>
        private readonly UpdateContext context;
        /// <summary>
        /// Kept so that Start can refuse a second run while the previous thread is still alive.
        /// </summary>
        private Thread workThread;

        /// <summary>
        /// 检查到的下载包
        /// </summary>
        private readonly List<PackageInfo> packagesToUpdate;
        /// <summary>
        /// 需要备份的文件
        /// </summary>
        private readonly List<PackageInfo> packageToBackup;
        /// <summary>
        /// 已安装的文件
        /// </summary>
        private readonly List<PackageInfo> installedPackages;

        #endregion

        #region Properties

        /// <summary>
        /// 更新包下载上下文
        /// </summary>
        public UpdateContext Context
        {
            get { return this.context; }
        }
        /// <summary>
        /// 需要下载的更新包
        /// </summary>
        public List<PackageInfo> PackagesToUpdate
        {
            // The getters return the list objects themselves, so callers see the changes the
            // update steps make to them.
            get { return this.packagesToUpdate; }
        }

        /// <summary>
        /// 需要备份的文件
        /// </summary>
        public List<PackageInfo> PackageToBackup
        {
            get { return this.packageToBackup; }
        }

        /// <summary>
        /// 已安装的文件
        /// </summary>
        public List<PackageInfo> InstalledPackages
        {
            get { return this.installedPackages; }
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Created eagerly by the static initializer; the private constructor means Instance is the
        /// only way to reach an updater.
        /// </summary>
        private static readonly WUpdater instance = new WUpdater();

        /// <summary>
        /// Creates empty lists once; the steps clear and refill them on each run rather than
        /// replacing them.
        /// </summary>
        private WUpdater()
        {
            this.context = new UpdateContext();
            this.packagesToUpdate = new List<PackageInfo>();
            this.packageToBackup = new List<PackageInfo>();
            this.installedPackages = new List<PackageInfo>();
        }
        public static WUpdater Instance
        {
            get
            {
                return WUpdater.instance;
            }
        }

        /// <summary>
        /// Stores the command info and loads the remote description, logging and swallowing any
        /// failure, including the "no new version" exception. The result is then the comparison of
        /// remote and local versions, so the caller gets a yes or no answer without exceptions.
        /// When a newer version is found, UpdateFound is also raised on this thread.
        /// </summary>
        public static bool CheckUpdateSync(CmdInfo cmdInfo)
        {
            try
            {
                WUpdater.Instance.Context.CmdInfo = cmdInfo;
                // 1. 从服务器获取远程升级配置文件
                WUpdater.Instance.LoadRemoteUpdateInfo();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("获取远程升级文件出错" + ex.Message);
            }
            return WUpdater.Instance.Context.RemoteAppVersion > WUpdater.Instance.Context.LocalAppVersion;
        }

        /// <summary>
        /// Downloads the remote description, unpacks it if needed, deserializes it into
        /// Context.UpdateInfo, and throws unless the remote version is strictly newer than the
        /// local one.
        /// </summary>
        private void LoadRemoteUpdateInfo()
        {
            byte[] xmlData = null;
            Exception ex = null;

            var httpClient = this.context.CreateWebClient();
            var xmlUrl = this.context.GetRemoteHeadXmlUrl();
            OnReport("获取远程配置文件");

            // 先重置
            xmlData = null;
            ex = null;
            // Clears any previous result first, so a failed download leaves UpdateInfo null
            // instead of stale.
            this.context.UpdateInfo = null;
            // The completion handler saves the error or the bytes and then signals this event. The
            // WaitOne after DownloadDataAsync blocks until then, which turns the asynchronous
            // download into a blocking call.
            AutoResetEvent ev = new AutoResetEvent(false);
            httpClient.DownloadDataCompleted += (s, e) =>
            {
                ex = e.Error;
                if (ex == null)
                {
                    xmlData = e.Result;
                }
                ev.Set();
            };
            httpClient.DownloadDataAsync(new Uri(xmlUrl));
            //完成退出
            ev.WaitOne();

            // An error captured in the completion handler is thrown again here, on the calling
            // thread.
            if (ex != null)
            {
                throw ex;
            }

            Trace.WriteLine("下载远程配置文件完成:" + (xmlData == null ? "null" : xmlData.Length + "字节"));
            // Data that is missing or shorter than 16 bytes is rejected before the header check
            // reads its first four bytes.
            if (xmlData == null || xmlData.Length < 16)
            {
                throw new Exception("远程配置文件无效");
            }

            // The first four bytes are read as an Int32 with BitConverter. If they match neither
            // of the two constants, the data is taken to be gzip and is decompressed; otherwise it
            // is used as it is.
            if (BitConverter.ToInt32(xmlData, 0) != 0x6D783F3C && BitConverter.ToInt32(xmlData, 0) != 0x3CBFBBEF)
            {
                Trace.WriteLine("远程配置文件已压缩,解压");
                xmlData = Toolkit.GzipDecompress(xmlData);
            }
            // The text is kept in UpdateInfoTextContent as well as being deserialized into
            // UpdateInfo.
            this.context.UpdateInfoTextContent = Encoding.UTF8.GetString(xmlData);
            this.context.UpdateInfo = XMLSerializeHelper.XmlDeserializeFromString<UpdateInfo>(this.context.UpdateInfoTextContent);

            try
            {
                // Tries to read Description as Base64-encoded UTF-8. If it is not valid Base64,
                // the exception is only printed and Description keeps its original text.
                byte[] bytes = Convert.FromBase64String(this.context.UpdateInfo.Description);
                this.context.UpdateInfo.Description = Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            Trace.WriteLine("远程版本:" + this.context.UpdateInfo.AppVersion);
            Trace.WriteLine("本地版本:" + this.context.LocalAppVersion);
            // Equal versions also count as "no update". The exception ends _Main through its catch
            // block, so that case ends in an Error event and Complete(false).
            if (this.context.RemoteAppVersion <= this.context.LocalAppVersion)
            {
                throw new Exception("没有发现新的版本");
            }
            // Raised only after UpdateInfo is set and the remote version is known to be newer.
            this.OnUpdateFound();
        }

        #endregion

        #region Main

        /// <summary>
        /// 开始更新
        /// </summary>
        public void Start()
        {
            // Validation happens on the caller's thread, so bad settings throw here instead of
            // being reported through events.
            if (!this.context.IsCmdReady())
            {
                throw new ArgumentException("需要更新的软件设置不对");
            }
            // A finished thread may be replaced, but a live one causes an exception, so only one
            // run can be in progress at a time.
            if (this.workThread != null)
            {
                if (this.workThread.IsAlive)
                {
                    throw new ApplicationException("工作线程运行中");
                }
            }
            // Because it is a background thread, the process can exit while the update is still
            // running.
            this.workThread = new Thread(_Main);
            this.workThread.IsBackground = true;
            this.workThread.Start();
        }

        #endregion


        #region Main Progress

        /// <summary>
        /// Runs the steps in a fixed order: load the description, select packages, create
        /// directories, download, extract, install, then clean up. Each step depends on state left
        /// by the one before it. Any exception stops the rest of the sequence and is turned into an
        /// Error event.
        /// </summary>
        private void _Main()
        {
            bool success = false;
            try
            {
                // 1. 从服务器获取远程升级配置文件
                this.LoadRemoteUpdateInfo();

                // Fills PackagesToUpdate, which the download, extract and install steps all go
                // through.
                this.CheckNeedUpdateFiles();

                // The target directories must exist before the downloads and extraction write into
                // them.
                this.CreateWorkDirectories();

                // A false result means a package failed more often than the retry limit allows.
                if (!this.DownloadFiles())
                {
                    throw new Exception("更新包下载失败");
                }

                // Unpacks every downloaded package into UpdateNewFilePath, from which Update
                // copies files by their relative paths.
                this.ExtractFiles();

                // Update has already rolled back the files it changed before it returns false.
                if (!this.Update())
                {
                    throw new Exception("更新文件失败");
                }

                //清空更新路径里面文件
                this.CleanupTempDirectory();
                // Cleanup errors are only logged, so reaching this line means the whole update
                // succeeded.
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                Trace.WriteLine("主要工作出错:" + ex.Message);
                // The message points the user to the log file from the context, and the exception
                // itself goes in the event arguments.
                OnError("更新出错,详细信息请查看日志文件" + this.context.LogFile + "", ex);
            }
            // Raised exactly once for each run, after success or failure.
            OnComplete(success);
        }

        /// <summary>
        /// Deletes the extracted-file and backup directories and each downloaded package file. Each
        /// deletion has its own try block, so one failure is logged and the rest still run.
        /// </summary>
        private void CleanupTempDirectory()
        {
            try
            {
                new DirectoryInfo(this.context.UpdateNewFilePath).Delete(true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"清理目录{this.context.UpdateNewFilePath}时遇到错误:{ex.Message}");
            }
            try
            {
                new DirectoryInfo(this.context.UpdateBackupFilePath).Delete(true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"清理目录{this.context.UpdateBackupFilePath}时遇到错误:{ex.Message}");
            }

            // The package files sit at LocalSavePath, which may be outside the two directories
            // deleted above, so they are removed one by one.
            foreach (var file in this.PackagesToUpdate)
            {
                try
                {
                    File.Delete(file.LocalSavePath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"清理目录{file.LocalSavePath}时遇到错误:{ex.Message}");
                }
            }
        }

        /// <summary>
        /// Selects the remote packages that need installing. Each one is checked against its
        /// UpdateMethod flags and then against the local file by hash, version and size, as its
        /// VerificationLevel asks.
        /// </summary>
        private void CheckNeedUpdateFiles()
        {
            int index, total, id;
            OnReport("检查需要更新的文件");
            // Cleared before the empty check, so a description with no packages leaves an empty
            // list instead of the previous run's list.
            PackagesToUpdate.Clear();
            if (this.context.UpdateInfo.Packages == null || this.context.UpdateInfo.Packages.Count == 0)
            {
                Trace.WriteLine("没有需要更新的文件");
                return;
            }

            // Ids are numbered only for selected packages, starting at 1. For example, if only the
            // 2nd and 4th of five packages are selected, they get ids 1 and 2, which the download
            // progress messages show out of the selected total.
            id = 1;
            total = this.context.UpdateInfo.Packages.Count;
            index = 1;
            foreach (var pkg in this.context.UpdateInfo.Packages)
            {
                OnReport($"检查需要更新的文件{index} of {total} {pkg.FilePath}", total, index);
                index++;
                Trace.WriteLine(string.Format("文件:{0},包:{1},更新方式:{2},验证方式:{3}", pkg.FilePath, pkg.PackageName, pkg.Method, pkg.VerificationLevel));
                // Each package gets the shared context, which its own members such as
                // IsLocalFileValid may rely on.
                pkg.Context = this.context;
                var method = pkg.Method;
                // Always is checked first, so it wins over the skip flags and needs no local file
                // check.
                if (Toolkit.HasMethod(method, UpdateMethod.Always))
                {
                    Trace.WriteLine("总是更新");
                    pkg.Id = id++;
                    PackagesToUpdate.Add(pkg);
                    continue;
                }

                // CombineWithin throws if the package path resolves outside the application
                // directory, and that throw ends the whole run.
                var file = CombineWithin(this.context.ApplicationDirectory, pkg.FilePath);
                var exists = File.Exists(file);
                // The skip flags are checked before the plain "missing file" rule. A missing file
                // is selected only when SkipIfNotExist is not set.
                if (exists && Toolkit.HasMethod(method, UpdateMethod.SkipIfExists))
                {
                    Trace.WriteLine("文件存在,跳过更新");
                    continue;
                }
                if (!exists && Toolkit.HasMethod(method, UpdateMethod.SkipIfNotExist))
                {
                    Trace.WriteLine("文件不存在,跳过");
                    continue;
                }
                if (!exists)
                {
                    Trace.WriteLine("文件不存在,更新");
                    pkg.Id = id++;
                    PackagesToUpdate.Add(pkg);
                    continue;
                }

                // Hash, version and size are all read for every existing file whatever the flags
                // are. The checks then run in the order hash, version, size, and the first enabled
                // check that differs selects the package.
                var verificationLevel = pkg.VerificationLevel;
                string localHash = Toolkit.GetFileHash(file);
                Version versionInfo = Toolkit.GetFileVersion(file);
                long localSize = new FileInfo(file).Length;

                if (Toolkit.HasMethod(verificationLevel, FileVerificationLevel.Hash) && localHash != pkg.FileHash)
                {
                    Trace.WriteLine(string.Format("文件Hash不相同:本地{0}服务器{1}", localHash, pkg.FileHash));
                    pkg.Id = id++;
                    PackagesToUpdate.Add(pkg);
                    continue;
                }
                // Selected only when the local version is lower; a newer local file passes this
                // check.
                if (Toolkit.HasMethod(verificationLevel, FileVerificationLevel.Version) && versionInfo < new Version(pkg.Version))
                {
                    Trace.WriteLine(string.Format("本地版本:{0},远程版本:{1}", versionInfo, pkg.Version));
                    pkg.Id = id++;
                    PackagesToUpdate.Add(pkg);
                    continue;
                }
                if (Toolkit.HasMethod(verificationLevel, FileVerificationLevel.Size) && localSize != pkg.FileSize)
                {
                    Trace.WriteLine(string.Format("本地文件大小:{0},远程文件大小:{1}", localSize, pkg.FileSize));
                    pkg.Id = id++;
                    PackagesToUpdate.Add(pkg);
                    continue;
                }

                Trace.WriteLine(string.Format("文件相同,跳过更新 本地:{0},{1},{2} 远程:{3},{4},{5}", localSize, versionInfo, localHash, pkg.FileSize, pkg.Version, pkg.FileHash));
            }
        }

        /// <summary>
        /// 创建更新用的临时目录
        /// </summary>
        private void CreateWorkDirectories()
        {
            // Creates the temp root first, then the directories for extracted files and backups;
            // existing directories are left as they are.
            if (!Directory.Exists(this.context.UpdateTempRoot))
            {
                Directory.CreateDirectory(this.context.UpdateTempRoot);
            }
            if (!Directory.Exists(this.context.UpdateNewFilePath))
            {
                Directory.CreateDirectory(this.context.UpdateNewFilePath);
            }
            if (!Directory.Exists(this.context.UpdateBackupFilePath))
            {
                Directory.CreateDirectory(this.context.UpdateBackupFilePath);
            }
        }

        /// <summary>
        /// Downloads PackagesToUpdate with a small pool of web clients. A dispatch loop hands free
        /// clients to packages that have not started, and completion handlers retry or finish each
        /// package and wake the loop. The result is false if any package used up its retries.
        /// </summary>
        private bool DownloadFiles()
        {
            int total;
            if (this.PackagesToUpdate.Count == 0)
            {
                Trace.WriteLine("没有更新包需要下载");
                return true;
            }
            OnReport("下载更新包");
            Trace.WriteLine("开始下载更新包");

            var hasError = false;
            // At least one client is used, even if MultipleDownloadCount is zero or negative.
            int threadCount = Math.Max(1, this.Context.MultipleDownloadCount);
            List<WWebClient> webClients = new List<WWebClient>(threadCount);
            AutoResetEvent evt = new AutoResetEvent(false);
            total = this.PackagesToUpdate.Count;
            hasError = false;
            Trace.WriteLine("使用" + threadCount + "个下载线程");
            for (int i = 0; i < threadCount; i++)
            {
                WWebClient webClient = this.Context.CreateWebClient();
                // Each package travels as the UserState of the download, so the handlers know
                // which package the event is about.
                webClient.DownloadFileCompleted += (s, e) =>
                {
                    var pkg = e.UserState as PackageInfo;
                    WWebClient wc = s as WWebClient;
                    // A download with no error can still fail when IsLocalFileValid is not true;
                    // that case gets a synthetic error so both kinds of failure go through the
                    // same retry path.
                    pkg.LastError = e.Error;
                    if (e.Error != null)
                    {
                        Trace.WriteLine(string.Format("下载{0}[{1}]出错:{2}", pkg.FilePath, pkg.PackageName, e.Error.Message));
                    }
                    else if (pkg.IsLocalFileValid != true)
                    {
                        Trace.WriteLine(string.Format("文件{0}[{1}]验证失败", pkg.FilePath, pkg.PackageName));
                        pkg.LastError = new Exception("文件验证失败");
                    }

                    // After each failure the counter is raised. A retry starts while RetryCount is
                    // at most MaxRetryDownloadCount; beyond that hasError is set and the package
                    // is finished as failed.
                    if (pkg.LastError != null)
                    {
                        pkg.IncreaseFailureCounter();
                        if (pkg.RetryCount > this.Context.MaxRetryDownloadCount)
                        {
                            hasError = true;
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("下载{0}[{1}]失败,第{2}次重试,最多{3}次", pkg.FilePath, pkg.PackageName, pkg.RetryCount, this.Context.MaxRetryDownloadCount));
                            Thread.Sleep(500);
                            // The retry uses the same client, which stays marked busy. The early
                            // return skips the signal, so the dispatch loop does not wake for a
                            // retry.
                            wc.DownloadFileAsync(new Uri(pkg.SourceUri), pkg.LocalSavePath, pkg);
                            return;
                        }
                    }

                    // Only this point finishes a package: it is no longer downloading and counts
                    // as downloaded only if no error remains.
                    pkg.IsDownloading = false;
                    pkg.IsDownloaded = pkg.LastError == null;
                    // The lock is shared with the dispatch and drain loops. Freeing the client and
                    // signalling the event inside it keeps a waiting loop from missing the change.
                    lock (this.PackagesToUpdate)
                    {
                        Trace.WriteLine(string.Format("{0}[{1}]{2}", pkg.FilePath, pkg.PackageName, pkg.IsDownloaded ? "下载完成" : "下载失败"));
                        wc.IsFree = true;
                        evt.Set();
                    }
                };
                webClient.DownloadProgressChanged += (s, e) =>
                {
                    WWebClient tmp = s as WWebClient;
                    var tmpPkg = e.UserState as PackageInfo;
                    tmpPkg.DownloadedSize = e.BytesReceived;
                    // When the server gives no total length, the package's existing PackageSize is
                    // used as the divisor.
                    tmpPkg.PackageSize = (e.TotalBytesToReceive > 0L) ? e.TotalBytesToReceive : tmpPkg.PackageSize;
                    float percent = (((tmpPkg.DownloadedSize * 1f) / (tmpPkg.PackageSize * 1f)) * 100f);
                    int tick = Environment.TickCount;
                    // Progress is reported at most once a second for each client, using that
                    // client's last report tick. A change 400 ms after the last report is skipped,
                    // while one 1200 ms after is reported and moves the tick forward.
                    if (tick - tmp.Tick >= 1000)
                    {
                        tmp.Tick = tick;
                        this.OnReport(string.Format("下载文件{0} Of {1}, {2}, {3}%", tmpPkg.Id, total, tmpPkg.FilePath, percent), 0, 0);
                    }
                };
                webClients.Add(webClient);
            }

            // Each pass starts downloads on every free client. The loop stops once no unstarted
            // package is left, or when a failure sets hasError; otherwise it sleeps until some
            // download finishes.
            while (!hasError)
            {
                bool allStarted = false;
                lock (this.PackagesToUpdate)
                {
                    WWebClient freeClient;
                    while ((freeClient = webClients.Find(x => x.IsFree)) != null)
                    {
                        // Picks the first package that is neither in progress nor finished, in
                        // list order.
                        var pkg = this.PackagesToUpdate.Find(x => !x.IsDownloading && !x.IsDownloaded);
                        if (pkg == null)
                        {
                            allStarted = true;
                            break;
                        }
                        pkg.IsDownloading = true;
                        Trace.WriteLine(string.Format("开始下载[{0}/{1}]{2},{3}", pkg.Id, total, pkg.FilePath, pkg.PackageName));
                        OnReport(string.Format("下载文件[{0}/{1}]{2}", pkg.Id, total, pkg.FilePath), total, pkg.Id);
                        // The client is reset through the context before each new package is
                        // handed to it.
                        this.Context.ResetWebClient(freeClient);
                        freeClient.IsFree = false;
                        freeClient.DownloadFileAsync(new Uri(pkg.SourceUri), pkg.LocalSavePath, pkg);
                    }
                }
                // Every package has been started, but some may still be running; the drain loop
                // below waits for them.
                if (allStarted)
                {
                    break;
                }
                evt.WaitOne();
                Trace.WriteLine("有文件下载结束");
            }

            // Waits until every client is free. After a failure it first cancels all clients, and
            // does so again on each pass, so that running downloads end and free their clients.
            while (true)
            {
                if (hasError)
                {
                    Trace.WriteLine("下载出错,取消所有下载");
                    webClients.ForEach(x => x.CancelAsync());
                }
                bool busy;
                lock (this.PackagesToUpdate)
                {
                    Trace.WriteLine("检查所有文件下载状态");
                    busy = webClients.FindIndex(x => !x.IsFree) != -1;
                }
                if (!busy)
                {
                    break;
                }
                evt.WaitOne();
            }
            Trace.WriteLine("所有下载已结束");

            // The result reflects only the retry limit; success is judged per package by its
            // downloaded state.
            return !hasError;
        }

        /// <summary>
        /// Extracts every selected package, in list order, into the same UpdateNewFilePath
        /// directory. The package password from the description is applied when it is not empty.
        /// </summary>
        private void ExtractFiles()
        {
            int current, max = 0;
            Trace.WriteLine("解压更新包");
            max = this.PackagesToUpdate.Count;
            current = 0;
            OnReport("解压更新包");
            FenreNo.SharpZipLib.Zip.FastZip fz = new FenreNo.SharpZipLib.Zip.FastZip(new FenreNo.SharpZipLib.Zip.FastZipEvents());
            if (!string.IsNullOrEmpty(this.context.UpdateInfo.PackagePassword))
            {
                fz.Password = this.context.UpdateInfo.PackagePassword;
            }
            foreach (PackageInfo pkg in this.PackagesToUpdate)
            {
                current++;
                Trace.WriteLine(string.Format("解压文件[{0}/{1}]{2},{3}", current, max, pkg.FilePath, pkg.PackageName));
                OnReport(string.Format("解压文件[{0}/{1}]{2}", current, max, pkg.FilePath), max, current);
                // Every package is extracted into the same root, so the entries inside a package
                // must match the relative FilePath that Update later looks for.
                fz.ExtractZip(pkg.LocalSavePath, this.context.UpdateNewFilePath, null);
                Trace.WriteLine("解压完成");
            }
            Trace.WriteLine("全部解压完成");
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <returns></returns>
        private bool Update()
        {
            // Copies each extracted file over the installed one. An existing file is first copied
            // to the backup directory and then deleted, while a missing file is simply created. On
            // the first package that fails, it stops and undoes every change, returning false.
            bool isUpdateErr = false;
            int CurIndex = 0, MaxIndex = 0;
            Trace.WriteLine("备份前重置文件列表");
            this.PackageToBackup.Clear();
            this.InstalledPackages.Clear();
            // The backup and installed lists are cleared first, so the rollback below only sees
            // this run's changes.
            if (this.PackagesToUpdate == null || this.PackagesToUpdate.Count == 0)
            {
                Trace.WriteLine("没有需要更新的文件");
                return true;
            }

            isUpdateErr = false;
            MaxIndex = this.PackagesToUpdate.Count;
            CurIndex = 1;
            foreach (PackageInfo pkg in this.PackagesToUpdate)
            {
                try
                {
                    string localFile = CombineWithin(this.context.ApplicationDirectory, pkg.FilePath);
                    string newFile = CombineWithin(this.context.UpdateNewFilePath, pkg.FilePath);
                    Trace.WriteLine(string.Format("正在更新文件[{0}/{1}]:{2}", CurIndex, MaxIndex, localFile));
                    OnReport(string.Format("覆盖{0} of {1} {2}", CurIndex, MaxIndex, pkg.FilePath), MaxIndex, CurIndex);
                    CurIndex++;
                    // A file that did not exist before gets no backup and is recorded only as
                    // installed, so a rollback deletes it.
                    if (!File.Exists(localFile))
                    {
                        CreateParentDirectory(localFile);
                        File.Copy(newFile, localFile, true);
                        Trace.WriteLine("本地文件不存在,直接复制");
                        this.InstalledPackages.Add(pkg);
                        continue;
                    }

                    // Backup, delete and copy are tried together up to five times, one second
                    // apart, which covers files that are briefly locked. The fifth failure is
                    // thrown again to the outer catch.
                    int reTry = 0;
                    pkg.BackupFileName = CombineWithin(this.context.UpdateBackupFilePath, pkg.FilePath);
                    CreateParentDirectory(pkg.BackupFileName);
                    while (true)
                    {
                        reTry++;
                        try
                        {
                            Trace.WriteLine(string.Format("第{0}次备份文件", reTry));
                            File.Copy(localFile, pkg.BackupFileName, true);
                            Trace.WriteLine(string.Format("第{0}次备份文件完成", reTry));
                            File.Delete(localFile);
                            // A retry may repeat a backup that already succeeded, so the Contains
                            // check keeps the package from being added to the backup list twice.
                            if (!this.PackageToBackup.Contains(pkg))
                            {
                                this.PackageToBackup.Add(pkg);
                            }
                            Trace.WriteLine(string.Format("第{0}次删除原文件完成", reTry));
                            File.Copy(newFile, localFile, true);
                            this.InstalledPackages.Add(pkg);
                            Trace.WriteLine("文件更新完成");
                            break;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format("第{0}次更新文件出错:{1}", reTry, ex.Message));
                            if (reTry < 5)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any error stops the loop at the first failing package; the packages after it
                    // are not touched.
                    Trace.WriteLine("更新文件出错", ex.Message);
                    isUpdateErr = true;
                    break;
                }
            }

            // The rollback first deletes every installed file, then copies every backed-up file
            // back. A package that replaced an existing file is in both lists, so it is deleted
            // and then restored, while a new file is only deleted. Rollback errors are logged and
            // do not stop the rollback.
            if (isUpdateErr)
            {
                Trace.WriteLine("更新出现问题,回滚...");
                MaxIndex = this.InstalledPackages.Count;
                CurIndex = 1;
                foreach (PackageInfo pkg in this.InstalledPackages)
                {
                    string localFile = Path.Combine(this.context.ApplicationDirectory, pkg.FilePath);
                    Trace.WriteLine(string.Format("删除已更新文件[{0}/{1}]:{2}", CurIndex, MaxIndex, localFile));
                    OnReport(string.Format("回滚[{0}/{1}]{2}", CurIndex, MaxIndex, pkg.FilePath));
                    CurIndex++;
                    try
                    {
                        File.Delete(localFile);
                        Trace.WriteLine("删除完成");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("删除文件出错:" + ex.Message);
                    }
                }

                MaxIndex = this.PackageToBackup.Count;
                CurIndex = 1;
                foreach (PackageInfo pkg in this.PackageToBackup)
                {
                    string originalFile = Path.Combine(this.context.ApplicationDirectory, pkg.FilePath);
                    Trace.WriteLine(string.Format("还原备份文件[{0}/{1}]:{2}", CurIndex, MaxIndex, originalFile));
                    OnReport(string.Format("还原[{0}/{1}]{2}", CurIndex, MaxIndex, pkg.FilePath));
                    CurIndex++;
                    try
                    {
                        File.Copy(pkg.BackupFileName, originalFile, true);
                        Trace.WriteLine("还原完成");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("还原文件出错:" + ex.Message);
                    }
                }
            }

            Trace.WriteLine("更新结束.");
            return !isUpdateErr;
        }

        /// <summary>
        ///  判断文件所在目录是否存在，不存在则创建
        /// </summary>
        /// <param name="file"></param>
        private void CreateParentDirectory(string file)
        {
            // Creates the missing parent directories of a target path before a file is copied
            // there.
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// 拼接路径，并确认结果位于指定目录之内
        /// </summary>
        private static string CombineWithin(string baseDir, string relativePath)
        {
            // Joins a relative path to a base directory and throws unless the resolved full path
            // lies inside that base. An empty base stands for the current directory.
            string combined = Path.Combine(baseDir, relativePath);
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The separator is added so that a sibling directory with a longer name does not pass.
            // With a base of C:\App, the prefix is C:\App\, so C:\AppData\x.dll fails while
            // C:\App\sub\x.dll passes.
            string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(combined);
            // The comparison ignores case. A path such as ..\x.dll resolves above the base and
            // fails here.
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("文件路径超出目录范围:" + relativePath);
            }
            // The joined path is returned as it was built, not the resolved full path used for the
            // check.
            return combined;
        }

        #endregion
    }
}
