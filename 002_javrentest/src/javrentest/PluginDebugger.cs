/*
 * Drives one PluginBase through its steps and keeps each step's results in public fields for the
 * UI. The order is: enter the R18 page, start a session for a product code, search every code the
 * session lists, then fetch the details of every hit. Each step clears the shared log, which the
 * plugin then fills through its DebugLog event, so GetDebugLog shows only the latest step or
 * search code. When the plugin allows async, a step runs through delegate BeginInvoke on a pool
 * thread and its callbacks run there; otherwise the step and its callbacks run on the caller's
 * thread. Steps depend on each other: Search reads SearchSessionVar and GetTitleDetail reads
 * SearchProcessVars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using javrenamelib;
using PluginInterface;

namespace javrentest {
    class PluginDebugger {
        /// <summary>
        /// Cleared by EnterR18 and InitializeSession; Search only appends, so running Search twice
        /// lists its results twice.
        /// </summary>
        public List<SearchProcessVar> SearchProcessVars = new List<SearchProcessVar>();
        private PluginBase TargetInstance;
        public EnterR18Var EnterR18Var;
        public SearchSessionVar SearchSessionVar;
        /// <summary>
        /// Locked on itself because the plugin may log from a worker thread while the UI reads it.
        /// </summary>
        private List<string> DebugLog = new List<string>();

        public string GetDebugLog() {
            lock (DebugLog) {
                return string.Join("\r\n", DebugLog);
            }
        }

        /// <summary>
        /// Runs a step's plugin call. What it throws goes into the log and the empty value is
        /// returned, so the step still calls back and its log tells why it failed.
        /// </summary>
        private T Logged<T>(Func<T> step, T empty) {
            try {
                return step();
            }
            catch (Exception ex) {
                lock (DebugLog) {
                    DebugLog.Add("[Error] " + ex.Message + "\r\n");
                }
                // For example, a throw from SearchProductCode yields an empty array, so the loop
                // still moves on to the next code.
                return empty;
            }
        }

        public PluginDebugger(PluginBase target) {
            TargetInstance = target;
            TargetInstance.DebugLog += (e, a) => {
                lock (DebugLog) {
                    DebugLog.Add(a.DebugLog);
                }
            };
        }

        public void EnterR18(Action callback = null) {
            lock (DebugLog) {
                DebugLog.Clear();
            }
            // Clears the results of the later steps too, so each R18 run starts a fresh chain.
            EnterR18Var = null;
            SearchSessionVar = null;
            SearchProcessVars.Clear();

            if (TargetInstance.AllowAsync()) {
                Action act = new Action(() => {
                    EnterR18Var = Logged(TargetInstance.ProcessEnterR18, new EnterR18Var());
                    if (callback != null) {
                        callback();
                    }
                });
                // No EndInvoke follows, so an exception thrown by the callback is never passed
                // back to the caller.
                act.BeginInvoke(null, null);
            }
            else {
                // Debug.WriteLine is compiled in only for DEBUG builds; it shows which thread ran
                // the step.
                System.Diagnostics.Debug.WriteLine("debugged:" + Thread.CurrentThread.ManagedThreadId + "/" + Thread.CurrentThread.IsThreadPoolThread);
                EnterR18Var = Logged(TargetInstance.ProcessEnterR18, new EnterR18Var());
                if (callback != null) {
                    callback();
                }
            }
        }

        public void InitializeSession(string productcode, Action callback = null) {
            lock (DebugLog) {
                DebugLog.Clear();
            }
            // Keeps EnterR18Var and drops only the results that depend on the session.
            SearchSessionVar = null;
            SearchProcessVars.Clear();

            if (TargetInstance.AllowAsync()) {
                Action act = new Action(() => {
                    SearchSessionVar = Logged(() => TargetInstance.InitializeSession(productcode), new SearchSessionVar());
                    if (callback != null) {
                        callback();
                    }
                });
                act.BeginInvoke(null, null);
            }
            else {
                System.Diagnostics.Debug.WriteLine("debugged:" + Thread.CurrentThread.ManagedThreadId + "/" + Thread.CurrentThread.IsThreadPoolThread);
                SearchSessionVar = Logged(() => TargetInstance.InitializeSession(productcode), new SearchSessionVar());
                if (callback != null) {
                    callback();
                }
            }
        }

        public void Search(Action<string> callback = null, Action lastcallback = null) {
            if (TargetInstance.AllowAsync()) {
                Action act = new Action(() => {
                    // A null SearchSessionVar, meaning InitializeSession was never run, throws
                    // here.
                    foreach (var searchcode in SearchSessionVar.SearchProductCodeList) {
                        lock (DebugLog) {
                            // The log is cleared per code, so when callback(searchcode) runs, the
                            // log holds only that code's messages.
                            DebugLog.Clear();
                        }
                        SearchProcessVars.AddRange(Logged(() => TargetInstance.SearchProductCode(searchcode, SearchSessionVar), new SearchProcessVar[0]));
                        if (callback != null) {
                            callback(searchcode);
                        }
                    }

                    if (lastcallback != null) {
                        lastcallback();
                    }
                });
                act.BeginInvoke(null, null);
            }
            else {
                System.Diagnostics.Debug.WriteLine("debugged:" + Thread.CurrentThread.ManagedThreadId + "/" + Thread.CurrentThread.IsThreadPoolThread);
                foreach (var searchcode in SearchSessionVar.SearchProductCodeList) {
                    lock (DebugLog) {
                        DebugLog.Clear();
                    }
                    SearchProcessVars.AddRange(Logged(() => TargetInstance.SearchProductCode(searchcode, SearchSessionVar), new SearchProcessVar[0]));
                    if (callback != null) {
                        callback(searchcode);
                    }
                }
                if (lastcallback != null) {
                    lastcallback();
                }
            }
        }

        /// <summary>
        /// GetTitleDetail is not wrapped in Logged. In sync mode a plugin exception reaches the
        /// caller. In async mode it ends the loop, and lastcallback is never called.
        /// </summary>
        public void GetTitleDetail(Action<string> callback = null, Action lastcallback = null) {
            lock (DebugLog) {
                DebugLog.Clear();
            }
            if (TargetInstance.AllowAsync()) {
                Action act = new Action(() => {
                    // Flattens the title details of every search result. Nothing is taken back
                    // from the plugin call, and the callback gets the detail's SerialNo as text.
                    foreach (var process in SearchProcessVars.SelectMany(a => a.GetTitleDetails())) {
                        lock (DebugLog) {
                            DebugLog.Clear();
                        }
                        TargetInstance.GetTitleDetail(process);
                        if (callback != null) {
                            callback(process.SerialNo.ToString());
                        }
                    }
                    if (lastcallback != null) {
                        lastcallback();
                    }
                });
                act.BeginInvoke(null, null);
            }
            else {
                System.Diagnostics.Debug.WriteLine("debugged:" + Thread.CurrentThread.ManagedThreadId + "/" + Thread.CurrentThread.IsThreadPoolThread);
                foreach (var process in SearchProcessVars.SelectMany(a => a.GetTitleDetails())) {
                    lock (DebugLog) {
                        DebugLog.Clear();
                    }
                    TargetInstance.GetTitleDetail(process);
                    if (callback != null) {
                        callback(process.SerialNo.ToString());
                    }
                }
                if (lastcallback != null) {
                    lastcallback();
                }
            }
        }
    }
}
