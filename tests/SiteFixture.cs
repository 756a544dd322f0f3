/*
 * Starts one instance of the site for the whole test run and gives tests a database and a client
 * factory. The constructor picks a loopback port, starts example/run in its own session with
 * environment variables that point it at a temporary database file and generated folder, and
 * collects its output. It blocks until the output shows the site is serving. Query and Scalar open
 * a new SQLite connection on each call. Dispose signals the process group and deletes the
 * temporary folder.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Tests
{
    /// <summary>
    /// Every test class marked [Collection("Site")] shares this one fixture. Parallel runs are
    /// turned off for the whole assembly, so tests never act on the site at the same time.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>One running site for all tests: example/run (NO_BUILD: the test build assembles
    /// site/) on a free port with a fresh database file and generated folder.</summary>
    public sealed class SiteFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// A unique eight-character suffix keeps the database and generated files of separate runs
        /// apart.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "welririx-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        readonly StringBuilder log = new StringBuilder();
        readonly Process run;

        public string BaseUrl { get; }
        public string DbPath { get; }
        public string GeneratedPath { get; }
        /// <summary>What example/run printed so far (fastcgi-mono-server4's messages among them).</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        public SiteFixture()
        {
            Directory.CreateDirectory(dir);
            DbPath = Path.Combine(dir, "welririx.db");
            GeneratedPath = Path.Combine(dir, "generated");
            // FreePortPair returns a port whose next port was also free when it was checked.
            int port = FreePortPair();
            BaseUrl = $"http://127.0.0.1:{port}/";
            var psi = new ProcessStartInfo("setsid", $"bash \"{Path.Combine(Root, "example", "run")}\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root };
            psi.EnvironmentVariables["PORT"] = port.ToString();
            psi.EnvironmentVariables["NO_BUILD"] = "1";
            psi.EnvironmentVariables["WELRIRIX_DB"] = DbPath;
            psi.EnvironmentVariables["WELRIRIX_GENERATED"] = GeneratedPath;
            run = new Process { StartInfo = psi };
            // Output and error lines arrive through separate events and are appended under the
            // same lock that Log uses. A null Data marks the end of a stream and is skipped.
            DataReceivedEventHandler keep = (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            run.OutputDataReceived += keep;
            run.ErrorDataReceived += keep;
            run.Start();
            run.BeginOutputReadLine();
            run.BeginErrorReadLine();
            // Polls every 200 ms for up to five minutes. If the script exits or time runs out, the
            // process is cleaned up and the exception carries everything it printed.
            var until = DateTime.UtcNow.AddMinutes(5);
            while (!Log.Contains("Serving "))
            {
                if (run.HasExited || DateTime.UtcNow > until)
                {
                    Dispose();
                    throw new Exception("example/run did not start the site:\n" + Log);
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>Runs a query on the site's database; parameters are @p0, @p1, ... in order.</summary>
        public DataTable Query(string sql, params object[] args)
        {
            using (var c = new SqliteConnection("Data Source=" + DbPath))
            using (var cmd = c.CreateCommand())
            {
                c.Open();
                cmd.CommandText = sql;
                // A null argument is bound as DBNull.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                var t = new DataTable();
                using (var r = cmd.ExecuteReader())
                {
                    for (int i = 0; i < r.FieldCount; i++)
                        t.Columns.Add(t.Columns.Contains(r.GetName(i)) ? r.GetName(i) + i : r.GetName(i), typeof(object));
                    while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); t.Rows.Add(v); }
                }
                return t;
            }
        }

        /// <summary>The first column of the first row, or null.</summary>
        public object Scalar(string sql, params object[] args) { var t = Query(sql, args); return t.Rows.Count == 0 ? null : t.Rows[0][0]; }

        /// <summary>
        /// Each call returns a new client starting at the site root.
        /// </summary>
        public FormClient Client() => new FormClient(BaseUrl);

        public void Dispose()
        {
            try
            {
                // Sends TERM first and waits 20 seconds, then KILL and 5 more seconds. HasExited
                // throws InvalidOperationException when no process is associated, and that is
                // swallowed here.
                if (!run.HasExited)
                {
                    Kill("TERM");
                    if (!run.WaitForExit(20000)) { Kill("KILL"); run.WaitForExit(5000); }
                }
            }
            catch (InvalidOperationException) { }
            // A folder that cannot be deleted is left in place rather than failing the run.
            try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        // setsid made example/run the leader of its own process group: signal the whole group.
        void Kill(string signal) => Process.Start(new ProcessStartInfo("kill", $"-{signal} -- -{run.Id}") { UseShellExecute = false })?.WaitForExit(5000);

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, for example 40123. The next port,
        /// 40124, is then bound and released. If that succeeds, 40123 is returned after the first
        /// listener is stopped in finally. When the next port is busy, the attempt repeats. After
        /// 50 tries, the exception filter no longer matches and the SocketException propagates.
        /// </summary>
        static int FreePortPair()
        {
            for (int tries = 0; ; tries++)
            {
                var a = new TcpListener(IPAddress.Loopback, 0);
                a.Start();
                int port = ((IPEndPoint)a.LocalEndpoint).Port;
                var b = new TcpListener(IPAddress.Loopback, port + 1);
                try { b.Start(); b.Stop(); return port; }
                catch (SocketException) when (tries < 50) { }
                finally { a.Stop(); }
            }
        }

        /// <summary>
        /// Walks up from the test binaries to the first folder holding Welririx.sln. That folder
        /// becomes the working directory for example/run.
        /// </summary>
        static string FindRoot()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "Welririx.sln"))) d = d.Parent;
            return d?.FullName ?? throw new DirectoryNotFoundException("Welririx.sln not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
