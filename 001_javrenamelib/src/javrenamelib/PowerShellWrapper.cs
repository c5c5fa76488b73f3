using System;
using System.Management.Automation;
using System.Text;

namespace javrenamelib
{
    /// <summary>
    /// Base of the script runners: runs a PowerShell and keeps a debug text of what was logged,
    /// the script's error, warning, information, verbose and debug output among it.
    /// </summary>
    public class PowerShellWrapper
    {
        private StringBuilder DebugString = new StringBuilder();

        /// <summary>
        /// The streams are read even when the action throws, so the debug text tells why.
        /// </summary>
        protected void Run(Action<PowerShell> action)
        {
            using (PowerShell ps1 = PowerShell.Create())
            {
                try
                {
                    action(ps1);
                }
                finally
                {
                    foreach (var r in ps1.Streams.Error) PutDebugMessage("[Error] " + r);
                    foreach (var r in ps1.Streams.Warning) PutDebugMessage("[Warning] " + r);
                    foreach (var r in ps1.Streams.Information) PutDebugMessage(r.ToString());
                    foreach (var r in ps1.Streams.Verbose) PutDebugMessage("[Verbose] " + r);
                    foreach (var r in ps1.Streams.Debug) PutDebugMessage("[Debug] " + r);
                }
            }
        }

        public void PutDebugMessage(string msg)
        {
            lock (DebugString)
            {
                DebugString.Append(msg + "\r\n");
            }
        }

        /// <summary>
        /// What was logged since the last call.
        /// </summary>
        public string GetDebugString()
        {
            lock (DebugString)
            {
                string result = DebugString.ToString();
                DebugString.Clear();
                return result;
            }
        }
    }
}
