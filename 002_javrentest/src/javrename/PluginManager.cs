/*
 * Loads site plugins from assembly files and keeps those that initialize in Plugins, where they
 * can be looked up by ident. LoadPlugin scans the exported types of one assembly and creates
 * concrete public classes implementing ISitePlugin2 with their parameterless constructor. It
 * forwards each plugin's debug messages to this manager's DebugLog event and adds a plugin only
 * when Initialize(param) succeeds and it reports a site name. Failures go to DebugLog instead of
 * being thrown, and the method then returns null.
 */
using javrenamelib;
using PluginInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace javrename {
    class PluginManager {
        public List<ISitePlugin2> Plugins = new List<ISitePlugin2>();

        public void Clear() {
            Plugins.Clear();
        }

        public PluginInterface.ISitePlugin2 LoadPlugin(string filename, string param) {
            if (File.Exists(filename)) {
                try {
                    var asm = Assembly.LoadFrom(filename);
                    var types = asm.GetExportedTypes();
                    foreach (var type in types) {
                        // Types are tried in export order. The first one that initializes and
                        // names a site is returned; one whose Initialize fails is logged and the
                        // scan moves on.
                        if (type.IsPublic && type.IsClass && !type.IsAbstract && type.GetInterface(typeof(ISitePlugin2).FullName) != null) {
                            // A type without a public parameterless constructor throws here; the
                            // catch below logs it and the rest of the file is skipped.
                            var pluginInstance = Activator.CreateInstance(type, null) as PluginInterface.ISitePlugin2;
                            if (pluginInstance != null) {
                                pluginInstance.DebugLog += (e, a) => {
                                    DebugLog?.Invoke(this, a);
                                };

                                if (pluginInstance.Initialize(param)) {
                                    // A plugin whose Initialize succeeded but whose site name is
                                    // null is neither added nor logged.
                                    if (pluginInstance.GetSiteName() != null) {
                                        Plugins.Add(pluginInstance);
                                        return pluginInstance;
                                    }
                                } else {
                                    DebugLog?.Invoke(this, new EventArgsDebugLog("Plugin " + filename + "/$" + param + " initialize failure.\r\n"));
                                }
                            }
                        } else if (type.IsPublic && type.IsClass && !type.IsAbstract && type.GetInterface(typeof(ISitePlugin).FullName) != null) {
                            DebugLog?.Invoke(this, new EventArgsDebugLog("Plugin " + filename + "/$" + param + " supports only old interface.\r\n"));
                            break;
                        }
                    }
                } catch (Exception e) {
                    DebugLog?.Invoke(this, new EventArgsDebugLog("Plugin " + filename + "/$" + param + " throws unknown exception:" + e.Message + "\r\n"));
                }
            } else {
                DebugLog?.Invoke(this, new EventArgsDebugLog("Plugin " + filename + " not found.\r\n"));
            }

            return null;
        }

        public ISitePlugin2 FindPluginFromIdent(string ident) {
            foreach (var plugin in Plugins) {
                // Returns the first match in load order, so if one file is loaded twice the
                // earlier instance wins. An ident of null makes Equals return false for every
                // plugin.
                if (plugin.GetIdent().Equals(ident)) {
                    return plugin;
                }
            }
            return null;
        }

        public event EventHandler<EventArgsDebugLog> DebugLog;
    }
}
