using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xunit.Sdk;

namespace Priravex.Tests
{
    // The app on the phone stand-in, as a child process: a storage folder and a lamps file of its own, commands in, screen and lamp lines out.
    sealed class Phone : IDisposable
    {
        static readonly string host = typeof(Phone).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Host").Value;
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        readonly bool ownStorage;
        int seen;

        // A given storage folder is kept (a later start reads it); one of its own is deleted at the end.
        public Phone(string lampsJson, string storage = null, string device = null)
        {
            ownStorage = storage == null;
            Storage = storage ?? Directory.CreateTempSubdirectory("priravex").FullName;
            var lamps = Storage + "-lamps.json";
            File.WriteAllText(lamps, lampsJson);
            var start = new ProcessStartInfo("dotnet", $"\"{host}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8 };
            start.Environment["PRIRAVEX_STORAGE"] = Storage;
            start.Environment["PRIRAVEX_LAMPS"] = lamps;
            start.Environment["LANG"] = "en_US.UTF-8";
            if (device != null)
                start.Environment["PRIRAVEX_DEVICE"] = device;
            process = new Process { StartInfo = start };
            process.OutputDataReceived += (s, e) => Add(e.Data);
            process.ErrorDataReceived += (s, e) => Add(e.Data);
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Storage { get; }

        void Add(string line)
        {
            lock (output)
            {
                output.AppendLine(line);
                System.Threading.Monitor.PulseAll(output);
            }
        }

        public Phone Send(string command)
        {
            process.StandardInput.WriteLine(command);
            return this;
        }

        // Waits for the pattern (multiline) in what came out after the last match.
        public Match Expect(string pattern, int seconds = 30)
        {
            var regex = new Regex(pattern, RegexOptions.Multiline);
            var end = DateTime.UtcNow.AddSeconds(seconds);
            lock (output)
                for (;;)
                {
                    var match = regex.Match(output.ToString(), seen);
                    if (match.Success)
                    {
                        seen = match.Index + match.Length;
                        return match;
                    }
                    if (DateTime.UtcNow >= end)
                        throw new XunitException($"no /{pattern}/ within {seconds} s in:\n{output.ToString(seen, output.Length - seen)}");
                    System.Threading.Monitor.Wait(output, TimeSpan.FromMilliseconds(200));
                }
        }

        // Waits for a whole screen, up to its empty line, in which the pattern matches; returns it.
        public string Screen(string pattern, int seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            for (;;)
            {
                var screen = Expect(@"^== .*==\n(.+\n)*\n", (int)Math.Ceiling(Math.Max(0, (end - DateTime.UtcNow).TotalSeconds))).Value;
                if (Regex.IsMatch(screen, pattern, RegexOptions.Multiline))
                    return screen;
            }
        }

        // Starts, allows the location permission and logs in with the QR code of the network.
        public Phone LogIn(string network)
        {
            Expect("dialog: permission");
            Send("tap Allow").Send("tap btnConnexion").Expect("== ScanQrCodePage");
            Send($"scan {Code(network)}").Expect("== NetworkPage");
            return this;
        }

        // The network's QR code: its id, a separator and the checksum ScanQrCodePage computes.
        public static string Code(string network) => $"{network}?{Encoding.UTF8.GetBytes(network).Sum(b => b) & 0xff:X2}";

        // The first group of the pattern in a screen, e.g. the number of an element.
        public static string Number(string screen, string pattern) => Regex.Match(screen, pattern).Groups[1].Value;

        public void Dispose()
        {
            try
            {
                Send("quit");
                if (!process.WaitForExit(5000))
                    process.Kill(true);
            }
            catch (InvalidOperationException) { }
            catch (IOException) { }
            File.Delete(Storage + "-lamps.json");
            if (ownStorage)
                Directory.Delete(Storage, true);
        }
    }
}
