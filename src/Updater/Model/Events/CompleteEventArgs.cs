/*
 * Tells Complete handlers whether the update run succeeded.
 */
using System;

namespace Updater.Model.Events
{
    public class CompleteEventArgs : EventArgs
    {
        public bool Success { get; set; }
    }
}
