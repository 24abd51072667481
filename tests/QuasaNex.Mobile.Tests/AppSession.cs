using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuasaNex.Mobile.Tests
{
    /// <summary>
    /// One run of the program as a person starts it: the host's phone around the real App, against
    /// the back-end stand-in on a free loopback port. Settings live in a folder of the test run,
    /// never in the person's own settings file, and the console is read back for what the phone's
    /// services and the back end wrote.
    /// </summary>
    public class AppSession
    {
        private static readonly Lazy<string> _server = new Lazy<string>(StartServer);
        private static readonly StringWriter _console = new StringWriter();

        [ModuleInitializer]
        internal static void PointSettingsAway()
        {
            var folder = Path.Combine(Path.GetTempPath(), "quasanex-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            System.Console.SetOut(TextWriter.Synchronized(_console));
            System.Console.SetError(System.Console.Out);
            // The phone's language is English, whatever the machine's.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// A fresh install (no stored settings) pointed at the test server, with no demo prompt
        /// unless asked for.
        /// </summary>
        public AppSession(bool askForDemo = false, string deviceLocation = null)
        {
            if (File.Exists(Plugin.Settings.CrossSettings.Current.FilePath))
            {
                File.Delete(Plugin.Settings.CrossSettings.Current.FilePath);
            }
            Settings.BaseApiServer = _server.Value + "/api";
            Settings.ApiServer = _server.Value + "/api/services/app";
            Settings.ShouldAskForDemo = askForDemo;
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", deviceLocation);
            WalkthroughService.Instance.RestoreLastTooltipWasShown();
            lock (_console)
            {
                _console.GetStringBuilder().Clear();
            }
        }

        public static string Server => _server.Value;

        public Phone Phone { get; private set; }

        public string Console
        {
            get
            {
                lock (_console)
                {
                    return _console.ToString();
                }
            }
        }

        public Phone Start()
        {
            Phone = new Phone();
            Phone.Start();
            return Phone;
        }

        /// <summary>
        /// Registers an account on the server, as another device would.
        /// </summary>
        public static string Register(string name = "Ana", string surname = "Lopez", string password = "Secret1")
        {
            var email = $"{name.ToLowerInvariant()}.{Guid.NewGuid():N}@mail.example";
            using var client = new HttpClient();
            var response = client.PostAsJsonAsync($"{Server}/api/services/app/Account/Register",
                new { name, surname, userName = email, emailAddress = email, password }).Result;
            Assert.True(response.IsSuccessStatusCode);
            return email;
        }

        /// <summary>
        /// Starts the app and logs in through the Login page.
        /// </summary>
        public Phone LogIn(string email, string password = "Secret1")
        {
            var phone = Start();
            phone.Type("E-mail", email);
            phone.Type("Password", password);
            phone.Tap("Log in");
            return phone;
        }

        /// <summary>
        /// Opens a picker's popup, taps the rows and closes it with Continue.
        /// </summary>
        public static void Pick(Phone phone, string picker, params string[] rows)
        {
            phone.Tap($"[button] {picker}");
            foreach (var row in rows)
            {
                phone.Tap(row);
            }
            phone.Tap("[button] Continue");
        }

        private static string StartServer()
        {
            var app = QuasaNex.Api.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().Wait();
            return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }
    }
}
