/*
 * Event argument that carries one debug log string, set by its constructor.
 */
using System;

namespace javrenamelib
{
    public class EventArgsDebugLog : EventArgs
    {
        public string DebugLog;

        public EventArgsDebugLog(string log) { DebugLog = log; }
    }
}
