/*
 * Runs a StandInServer on a free loopback port, serving ContentStore.xml from the test output
 * folder, and hands out CognosServer sessions already logged on to it. WaitFor polls a condition
 * for tests, and Dispose disposes the server.
 */
namespace Norlevex.Launcher.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using CognosStandIn;
    using Norlevex.Communication;

    /// <summary>The stand-in server on a free loopback port, with a fresh copy of the sample store.</summary>
    internal sealed class StandIn : IDisposable
    {
        private readonly StandInServer server;

        public StandIn()
        {
            // Port 0 makes the OS pick a free port, which is read back and released so that the
            // server can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.Url = "http://127.0.0.1:" + port + "/";
            this.server = new StandInServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ContentStore.xml"));
        }

        public string Url { get; }

        public async Task<CognosServer> LoggedOn()
        {
            var cognos = new CognosServer(this.Url, false);
            await cognos.LogOn("analyst", "analyst-password", "Corporate");
            return cognos;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // After twenty seconds it returns without throwing, so callers must assert the
            // condition themselves.
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            this.server.Dispose();
        }
    }
}
