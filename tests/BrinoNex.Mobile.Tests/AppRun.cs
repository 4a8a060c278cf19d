using System.Net;
using System.Net.Sockets;
using BrinoNex.Api;
using BrinoNex.MobileHost;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrinoNex.Mobile.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port and the app on the phone stand-in against it.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        readonly WebApplication server;
        readonly string settings = Path.GetTempFileName();

        public Store Store { get; }
        public Phone Phone { get; }

        AppRun(bool phoneIdiom, bool serverUp)
        {
            File.WriteAllText(settings, "{}");
            var port = FreePort();
            if (serverUp)
            {
                Store = Store.Load();
                server = Server.Build(new[] { "--urls", $"http://127.0.0.1:{port}" }, Store);
                server.StartAsync().GetAwaiter().GetResult();
            }
            Phone = Phone.Start($"http://127.0.0.1:{port}/", phoneIdiom, settings);
            Assert.True(Phone.WaitUntil(() => Phone.TopPage is MainPage && (!serverUp || Caches.LocationCache.Instance.Locations.Count > 0)));
        }

        public static AppRun Start(bool phoneIdiom = false, bool serverUp = true) => new AppRun(phoneIdiom, serverUp);

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string Screen => Phone.Screen();

        /// <summary>
        /// Waits until the screen shows text.
        /// </summary>
        public void Shows(string text, int timeout = 10000)
        {
            Assert.True(Phone.WaitUntil(() => Phone.Screen().Contains(text), timeout), $"the screen does not show \"{text}\":\n{Screen}");
        }

        public void Open(string button, string title)
        {
            Tap(button);
            Shows("== " + title + " ==");
        }

        public void Tap(string button) => Assert.True(Phone.Tap(button), $"no button \"{button}\" on:\n{Screen}");

        /// <summary>
        /// Scans once an entry has focus, as a user waits for the cursor.
        /// </summary>
        public void Scan(string code) => Assert.True(Phone.WaitUntil(() => Phone.FocusedEntry?.IsEnabled == true, 5000) && Phone.Scan(code), $"no entry has focus for \"{code}\" on:\n{Screen}");

        public void Focus(string placeholder) => Assert.True(Phone.Focus(placeholder), $"no entry \"{placeholder}\" on:\n{Screen}");

        public void Pick(int row, int list = 1) => Assert.True(Phone.Pick(row, list), $"no row {row} in list {list} on:\n{Screen}");

        /// <summary>
        /// Chooses the row-th printer in the printer dialog once the server's printers show.
        /// </summary>
        public void ChoosePrinter(int row)
        {
            Shows("== Selecteer een printer ==");
            Shows($"{row}. ");
            Pick(row);
            Tap("Printen");
        }

        /// <summary>
        /// The temperature dialog, closed with its default.
        /// </summary>
        public void CloseTemperature()
        {
            Shows("Minimale temperatuur?");
            Tap("Sluiten");
        }

        /// <summary>
        /// Waits for an alert, checks it and answers it.
        /// </summary>
        public Alert Alert(string title, bool accept = true)
        {
            Assert.True(Phone.WaitUntil(() => Phone.Alerts.Count > 0), "no alert on:\n" + Screen);
            var alert = Phone.Alerts[0];
            Assert.True(title == alert.Title, $"alert {alert} instead of {title} on:\n{Screen}");
            Phone.Answer(accept);
            return alert;
        }

        /// <summary>
        /// Stops the server: the app can no longer reach it.
        /// </summary>
        public void StopServer() => server.StopAsync().GetAwaiter().GetResult();

        public void Dispose()
        {
            Phone.Dispose();
            server?.StopAsync().GetAwaiter().GetResult();
            File.Delete(settings);
            Assert.True(Phone.Errors.Count == 0, string.Join("\n", Phone.Errors));
        }
    }
}
