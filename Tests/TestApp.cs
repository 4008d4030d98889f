using System;
using System.IO;
using System.Net;
using Program = LPGFinderApp.Launcher.Program;
using StationService;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The app started as the launcher starts it, on a settings file of its own, with the web
    /// service stand-in in-process and reached through the proxy setting.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public const string InterstitialAd = "-- Info: Ad would be shown now\n[1] OK\n";
        public const string LoadingOverlay = "-- (loading)";
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();

        public TestApp(string gps = "52.52,13.40", string settingsFile = null, bool serviceReachable = true)
        {
            SettingsFile = settingsFile ?? NewSettingsFile();
            Environment.SetEnvironmentVariable("LPG_GPS", gps);
            Environment.SetEnvironmentVariable("LPG_SETTINGS", SettingsFile);
            Server = new StationServer(0);
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{Server.Port}");
            if (!serviceReachable)
            {
                Server.Dispose();
            }
            Console.SetOut(_output);
            Platform = Program.Start();
        }

        public string SettingsFile { get; }
        public StationServer Server { get; }
        public ConsolePlatform Platform { get; }

        public static string NewSettingsFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        }

        /// <summary>
        /// Types the lines, each followed by OK where the interstitial ad shows; gives what was written meanwhile, the screens among it.
        /// </summary>
        public string Type(params string[] lines)
        {
            var start = _output.GetStringBuilder().Length;
            foreach (var line in lines)
            {
                Platform.Type(line);
                if (_output.ToString().EndsWith(InterstitialAd))
                {
                    Platform.Type("1");
                }
            }
            return _output.ToString().Substring(start);
        }

        public T PageModel<T>()
        {
            return (T)ConsolePlatform.CurrentPage.BindingContext;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            Server.Dispose();
        }
    }
}
