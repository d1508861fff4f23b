/*
 * Describes a found update as strings: local and remote versions, update notes, update time and
 * application name.
 */
using System;

namespace Updater.Model.Events
{
    public class UpdateFoundEventArgs : EventArgs
    {
        public string LocalVersion { get; set; }
        public string RemoteVersion { get; set; }
        public string UpdateContent { get; set; }
        public string UpdateTime { get; set; }
        public string AppName { get; set; }
    }
}
