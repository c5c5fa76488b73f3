// Stand-in for System.Management.Automation, the PowerShell hosting assembly that Windows has and
// Mono lacks. It holds only the members javrenamelib calls, and runs each script for real by
// handing it to pwsh (the PowerShell 7 tool, found on PATH): the arguments go to pwsh as JSON, and
// the script's output and its error, warning, information, verbose and debug streams come back as
// JSON, the streams kept apart from the output.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Management.Automation
{
    public sealed class PowerShell : IDisposable
    {
        // Runs the script with the arguments from the JSON file and writes what it gave back as
        // JSON. Streams 2 to 6 are merged into the output and told apart by their record types.
        // Records are collected as they come, so a terminating error keeps those written before
        // it; strings that look like dates stay strings.
        private const string Runner = @"param($in, $out)
$ErrorActionPreference = 'Continue'
$call = Get-Content -Raw -Encoding utf8 -LiteralPath $in | ConvertFrom-Json -AsHashtable -DateKind String
$argv = @($call.args)
$result = [ordered]@{ output = @(); error = @(); warning = @(); information = @(); verbose = @(); debug = @(); terminating = $null }
$all = [System.Collections.Generic.List[object]]::new()
try {
    & $call.script @argv *>&1 | ForEach-Object { $all.Add($_) }
} catch {
    $result.terminating = $_.ToString()
}
foreach ($o in $all) {
    if ($o -is [System.Management.Automation.ErrorRecord]) { $result.error += $o.ToString() }
    elseif ($o -is [System.Management.Automation.WarningRecord]) { $result.warning += $o.Message }
    elseif ($o -is [System.Management.Automation.VerboseRecord]) { $result.verbose += $o.Message }
    elseif ($o -is [System.Management.Automation.DebugRecord]) { $result.debug += $o.Message }
    elseif ($o -is [System.Management.Automation.InformationRecord]) { $result.information += [string]$o.MessageData }
    else { $result.output += ,$o }
}
ConvertTo-Json -InputObject $result -Depth 10 -Compress | Set-Content -Encoding utf8 -LiteralPath $out
";

        private string Command;
        private readonly List<object> Arguments = new List<object>();

        public PSDataStreams Streams { get; } = new PSDataStreams();

        private PowerShell() { }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddCommand(string command)
        {
            Command = command;
            return this;
        }

        public PowerShell AddArgument(object value)
        {
            Arguments.Add(value);
            return this;
        }

        /// <summary>
        /// Runs the command in pwsh. A terminating error throws, as the hosted PowerShell does;
        /// the other errors go to Streams.Error.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sma-stand-in-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string runner = Path.Combine(dir, "runner.ps1"), input = Path.Combine(dir, "in.json"), output = Path.Combine(dir, "out.json");
                File.WriteAllText(runner, Runner, new UTF8Encoding(false));
                File.WriteAllText(input, JsonConvert.SerializeObject(new { script = Command, args = Arguments }), new UTF8Encoding(false));

                var psi = new ProcessStartInfo("pwsh", "-NoProfile -NonInteractive -ExecutionPolicy Bypass -File \"" + runner + "\" \"" + input + "\" \"" + output + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };
                // pwsh processes started side by side write one shared startup profile and can
                // corrupt it, after which no pwsh starts; these write none.
                psi.EnvironmentVariables["DOTNET_MultiCoreJitNoProfileGather"] = "1";
                using (var p = Process.Start(psi))
                {
                    var stderr = p.StandardError.ReadToEndAsync();
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (!File.Exists(output))
                    {
                        throw new InvalidOperationException("pwsh failed: " + stderr.Result);
                    }
                }

                var result = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(output, Encoding.UTF8), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                foreach (var s in Texts(result["error"])) Streams.Error.Add(new ErrorRecord(s));
                foreach (var s in Texts(result["warning"])) Streams.Warning.Add(new WarningRecord(s));
                foreach (var s in Texts(result["information"])) Streams.Information.Add(new InformationRecord(s));
                foreach (var s in Texts(result["verbose"])) Streams.Verbose.Add(new VerboseRecord(s));
                foreach (var s in Texts(result["debug"])) Streams.Debug.Add(new DebugRecord(s));
                if (result["terminating"] != null && result["terminating"].Type != JTokenType.Null)
                {
                    throw new InvalidOperationException((string)result["terminating"]);
                }
                return new Collection<PSObject>(((JArray)result["output"]).Select(t => new PSObject(ToObject(t))).ToList());
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static IEnumerable<string> Texts(JToken token)
        {
            return token is JArray a ? a.Select(t => (string)t) : Enumerable.Empty<string>();
        }

        /// <summary>
        /// An object comes back a Hashtable and an array an object[], as PowerShell hands them over.
        /// </summary>
        private static object ToObject(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var table = new Hashtable();
                    foreach (var p in o.Properties()) table[p.Name] = ToObject(p.Value);
                    return table;
                case JArray a:
                    return a.Select(ToObject).ToArray();
                case JValue v:
                    return v.Value;
                default:
                    return null;
            }
        }

        public void Dispose() { }
    }

    public class PSObject
    {
        public object BaseObject { get; }

        public PSObject(object obj)
        {
            BaseObject = obj;
        }

        public override string ToString()
        {
            return BaseObject?.ToString() ?? "";
        }
    }

    public class PSDataCollection<T> : Collection<T> { }

    public sealed class PSDataStreams
    {
        public PSDataCollection<ErrorRecord> Error { get; } = new PSDataCollection<ErrorRecord>();
        public PSDataCollection<WarningRecord> Warning { get; } = new PSDataCollection<WarningRecord>();
        public PSDataCollection<InformationRecord> Information { get; } = new PSDataCollection<InformationRecord>();
        public PSDataCollection<VerboseRecord> Verbose { get; } = new PSDataCollection<VerboseRecord>();
        public PSDataCollection<DebugRecord> Debug { get; } = new PSDataCollection<DebugRecord>();
    }

    public abstract class StreamRecord
    {
        private readonly string Message;
        protected StreamRecord(string message) { Message = message; }
        public override string ToString() { return Message; }
    }

    public class ErrorRecord : StreamRecord { public ErrorRecord(string m) : base(m) { } }
    public class WarningRecord : StreamRecord { public WarningRecord(string m) : base(m) { } }
    public class InformationRecord : StreamRecord { public InformationRecord(string m) : base(m) { } }
    public class VerboseRecord : StreamRecord { public VerboseRecord(string m) : base(m) { } }
    public class DebugRecord : StreamRecord { public DebugRecord(string m) : base(m) { } }
}

namespace System.Management.Automation.Runspaces
{
    // javrenamelib imports this namespace; it calls nothing in it.
    internal static class NamespaceAnchor { }
}
