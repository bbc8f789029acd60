/*
 * Calls static managers directly: reachability against loopback listeners, exception triage on
 * built exception chains, migration and duplicate checks on the current data source engine, link
 * opening through a FakeCommand, and report, CSS, key and profiler helpers. Any shared state a
 * test changes, such as the engine's connection list or the debug level, is put back in a finally
 * block.
 */
namespace Client.Tests.Managers
{
    using System;
    using System.Data.Common;
    using System.Net;
    using System.Net.Sockets;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;

    /// <summary>
    /// The managers that do their own work: ping, error triage, tracking links. In the GTK
    /// collection because the fake browser changes PATH for the whole process.
    /// </summary>
    [Collection("Gtk")]
    public class ServiceManagersTests
    {
        [Fact]
        public void PingFindsAListeningPortAndNotAClosedOne()
        {
            // Port 0 lets the system choose a free port, which is then read from the endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(PingManager.IsOnline(new IsOnlineParameter { Host = "127.0.0.1", Port = port }));
            }
            finally
            {
                listener.Stop();
            }

            // Once the listener stops, nothing accepts on that port, so the check fails. An empty
            // host is offline.
            Assert.False(PingManager.IsOnline(new IsOnlineParameter { Host = "127.0.0.1", Port = port }));
            Assert.False(PingManager.IsOnline(new IsOnlineParameter { Host = string.Empty }));
        }

        [Fact]
        public void UrlIsOnlineWhenTheServerGivesAnyAnswer()
        {
            using var listener = new HttpListener();
            // FreePort binds briefly to find a free port for the HttpListener prefix.
            var port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Answers one request with 404, to show that any HTTP answer counts as online.
            listener.BeginGetContext(result =>
            {
                var context = listener.EndGetContext(result);
                context.Response.StatusCode = 404;
                context.Response.Close();
            }, null);

            Assert.True(PingManager.IsUrlOnline($"http://127.0.0.1:{port}/missing"));
            listener.Stop();
            // After Stop the connection is refused, so the URL is offline.
            Assert.False(PingManager.IsUrlOnline($"http://127.0.0.1:{port}/missing"));
        }

        [Fact]
        public void ErrorTriageSearchesInnerAndAggregatedExceptions()
        {
            var inner = new InvalidOperationException("The disk is full");
            // The chain runs outer exception, then an AggregateException, then both the
            // ArgumentException and the InvalidOperationException.
            var exception = new Exception("Save failed", new AggregateException(new ArgumentException("x"), inner));

            // Finds the inner exception through the aggregate when its message contains "disk"; a
            // message filter of "network" matches nothing.
            Assert.Same(inner, ErrorManager.AsException<InvalidOperationException>(exception, "disk"));
            Assert.False(ErrorManager.IsException<InvalidOperationException>(exception, "network"));
            Assert.True(ErrorManager.IsException<ArgumentException>(exception));
            Assert.False(ErrorManager.IsSqlConnectionTypeException(exception));
            // SQL error code 19 is found through a wrapping exception, but a different code does
            // not match.
            Assert.True(ErrorManager.IsSQLException(new Exception("wrapped", new TestDbException(19)), 19));
            Assert.False(ErrorManager.IsSQLException(new TestDbException(19), 5));
        }

        [Fact]
        public void DuplicateFoldersAndTheMissingRootAreFoundInTheCurrentDataSource()
        {
            var engine = EngineCurrencyManager.DataSourceEngine;
            // Exactly one Root entry. Its DataVersion equals the number of migration actions, so
            // there is nothing left to migrate.
            var root = Assert.Single(engine.Connections, c => c.ConnectionType == ConnectionType.Root);
            Assert.Equal(MigrationConnectionManager.Actions.Length, root.Root.DataVersion);
            Assert.False(MigrationConnectionManager.MigrateDataSource(engine));

            var first = new Connection { Name = "Servers", Group = "Servers", ConnectionType = ConnectionType.Group };
            // The two names differ only in case; the second is reported as the duplicate.
            var second = new Connection { Name = "servers", Group = @"servers", ConnectionType = ConnectionType.Group };
            engine.InternalConnectionList.AddRange(new[] { first, second });
            try
            {
                Assert.Equal(new[] { second }, DiagnosticManager.AnalyseDuplicateGroups());
            }
            finally
            {
                // Takes both folders back out, so the engine's list is as it was.
                engine.InternalConnectionList.RemoveAll(c => c == first || c == second);
            }
        }

        [Fact]
        public void TrackedLinkOpensInTheBrowserWithItsCampaign()
        {
            // FakeCommand named xdg-open records the arguments it is called with until disposed.
            using var opener = new FakeCommand("xdg-open");
            TrackingManager.OpenUrl("https://links.example/redirection/1", TrackingManager.CampaignHelp);
            // The campaign is appended to the URL after a ";".
            Assert.Equal(new[] { "https://links.example/redirection/1;" + TrackingManager.CampaignHelp }, opener.WaitForArguments());
        }

        [Fact]
        public void ReportTemplatesProfilerLogAndPasswordServerKeysDoTheirWork()
        {
            Assert.Contains("{{#each Rows}}", ReportManager.ConnectionStatusReportTemplate);
            Assert.Null(ReportManager.GetResourceContent("Missing.html"));
            // Wraps the CSS in a style element with CRLF line breaks.
            Assert.Equal("<style type=\"text/css\" >\r\np{}\r\n</style>", ManifestManager.PrepareCssText("p{}"));

            Assert.Equal(PleasantPasswordManager.GenerateDictionaryKey("host", "jane"), PleasantPasswordManager.GenerateDictionaryKey("host", "jane"));
            // "host" with "jane" and "host;jane" with an empty name give different keys.
            Assert.NotEqual(PleasantPasswordManager.GenerateDictionaryKey("host", "jane"), PleasantPasswordManager.GenerateDictionaryKey("host;jane", string.Empty));

            var options = (Daldevel.RemoteDesktopManager.Business.Options.Option)OptionManager.Options;
            // Profiler3 turns profiling on; finally resets it to None, after which IsEnabled is
            // false.
            options.DebugLevel = DebugLevel.Profiler3;
            try
            {
                // CLEAR empties the profiler file first, so its last line is the one logged next.
                ProfileManager.LogDebug(ProfileManager.CLEAR);
                ProfileManager.LogDebug("loaded 3 entries", ProfilerLevel.LoadDetails, true);
                // A logged line ends with its level in brackets, padding, then the message.
                Assert.EndsWith("[LoadDetails]     loaded 3 entries", System.IO.File.ReadAllText(Daldevel.RemoteDesktopManager.Kernel.ProfileService.ProfilerFileName).TrimEnd());
            }
            finally
            {
                options.DebugLevel = DebugLevel.None;
            }

            Assert.False(ProfileManager.IsEnabled);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A DbException with a chosen ErrorCode, for the SQL error-code checks.
        /// </summary>
        private class TestDbException : DbException
        {
            public TestDbException(int errorCode) : base("database error", errorCode)
            {
            }
        }
    }
}
