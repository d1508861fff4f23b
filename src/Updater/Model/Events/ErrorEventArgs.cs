/*
 * Carries a failure to Error handlers: the exception and a message text.
 */
using System;

namespace Updater.Model.Events
{
    public class ErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public string Msg { get; set; }
    }
}
