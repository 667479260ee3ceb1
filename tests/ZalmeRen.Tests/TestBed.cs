// What the tests run on: the stand-in network (stubs/Web, one server for the whole run, with the
// README's sample data and the tests' own files in data/ laid over it) and the app started on the
// phone (stubs/Phone) in a storage folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using PhoneStandIn;
using Stubs.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalmeRen.Tests
{
    /// <summary>The stand-in network, reached through the proxy setting as the phone program's is.</summary>
    public static class Net
    {
        private static readonly object Lock = new object();
        private static WebServer _server;

        /// <summary>The server's data folder (a copy: a test may add files to it).</summary>
        public static string Data
        {
            get { Ensure(); return _server.DataFolder; }
        }

        /// <summary>What the services recorded so far (usage logs, crash reports).</summary>
        public static string Log
        {
            get { Ensure(); return File.Exists(_server.LogFile) ? File.ReadAllText(_server.LogFile) : string.Empty; }
        }

        public static void Ensure()
        {
            lock (Lock)
            {
                if (_server != null)
                    return;
                string data = Path.Combine(Path.GetTempPath(), "zalmeren-tests", Guid.NewGuid().ToString("N"), "data");
                Copy(Path.Combine(Source, "stubs", "Web", "sample"), data);
                Copy(Path.Combine(Source, "tests", "ZalmeRen.Tests", "data"), data);
                _server = new WebServer { LogFile = Path.Combine(data, "..", "web.log") };
                int port = _server.Start(data);
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            }
        }

        /// <summary>The checkout's root folder.</summary>
        public static string Source
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "ZalmeRen.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        private static void Copy(string from, string to)
        {
            if (!Directory.Exists(from))
                return;
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }

    /// <summary>The app on the phone, as the phone program starts it, with the network; disposing closes it.</summary>
    public sealed class AppRun : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly Queue<string> Answers = new Queue<string>();
        public readonly PhoneDevice Phone;
        public readonly string Storage;

        /// <summary>Starts the app; a storage folder given again is the same phone (its settings and tombstone).
        /// Answers given here are there for a message box the app shows while it starts.</summary>
        public AppRun(string storage = null, params string[] answers)
        {
            foreach (string answer in answers)
                Answers.Enqueue(answer);
            Net.Ensure();
            Storage = storage ?? NewStorage();
            Phone = new PhoneDevice(Storage)
            {
                Output = line => { lock (Output) Output.Add(line); },
                ReadAnswer = () => Answers.Count > 0 ? Answers.Dequeue() : "cancel"
            };
            Phone.Start(Path.Combine(AppContext.BaseDirectory, "ZalmeRen.dll"));
        }

        public static string NewStorage()
        {
            return Path.Combine(Path.GetTempPath(), "zalmeren-tests", Guid.NewGuid().ToString("N"), "storage");
        }

        /// <summary>Runs a phone command and gives the screen after it.</summary>
        public string Do(string command)
        {
            return Phone.Do(command);
        }

        public string Screen
        {
            get { return Phone.Screen(); }
        }

        /// <summary>All the phone printed so far (launchers, message boxes, navigations).</summary>
        public string Printed
        {
            get { lock (Output) return string.Join("\n", Output); }
        }

        /// <summary>Waits until the screen shows the text.</summary>
        public string WaitForScreen(string text, double seconds = 10)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            string screen;
            while (!(screen = Screen).Contains(text) && DateTime.Now < deadline)
                System.Threading.Thread.Sleep(50);
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>Waits until the phone has printed the text.</summary>
        public void WaitForPrinted(string text, double seconds = 10)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!Printed.Contains(text) && DateTime.Now < deadline)
                System.Threading.Thread.Sleep(50);
            Assert.Contains(text, Printed);
        }

        public void Dispose()
        {
            if (Phone.Running)
                Phone.Do("close");
            Phone.Dispose();
        }
    }
}
