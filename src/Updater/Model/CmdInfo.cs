/*
 * A plain settings object for an update run: a URL template, several paths, a log file, two
 * integer counts and a flag; only the constructor gives defaults.
 */
namespace Updater.Model
{
    public class CmdInfo
    {
        public string UrlTemplate { get; set; }
        public string HeadXmlFileName { get; set; }
        public string AppFullFileName { get; set; }
        public string AppRootPath { get; set; }
        public string UpdateTempRoot { get; set; }
        public bool ExecuteAfterUpdated { get; set; }
        public string LogFile { get; set; }

        public int MultipleDownloadCount { get; set; }

        public int MaxRetryDownloadCount { get; set; }

        public CmdInfo()
        {
            // The default template carries one {0} placeholder; the two counts stay zero and the
            // other strings null until a caller assigns them.
            UrlTemplate = "http://192.168.1.5:18080/FMS.AppUpdate/Download/{0}";
            this.ExecuteAfterUpdated = true;
        }
    }
}
