/*
 * Progress report for Report handlers: a message with an Index and a Total count.
 */
using System;

namespace Updater.Model.Events
{
    public class ReportEventArgs : EventArgs
    {
        public string Msg { get; set; }
        public int Total { get; set; }
        public int Index { get; set; }
    }
}
