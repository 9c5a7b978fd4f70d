/*
 * Builds a private running copy of the site for the tests, and gives them SQL access to its
 * database. The constructor finds the directory holding start.sh, stops any earlier run, copies
 * KPI/src into a temp directory, points its Web.config at kpi_test and starts it; Dispose stops
 * it. Each script runs under bash with environment variables for the ports, site path, database
 * and run directory. Through SiteCollection, xUnit creates one fixture for all classes in the
 * "site" collection and runs their tests one after another.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MySqlConnector;
using Xunit;

namespace KPI.Tests
{
    /// <summary>
    /// Starts a copy of the site with start.sh, on its own ports, against its own database (kpi_test) loaded
    /// afresh from the schema, the portal stand-in and the seed; stop.sh ends it.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// The site's HTTP port; BaseUrl and the KPI_PORT variable both come from it.
        /// </summary>
        public const int Port = 8091;
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string Root { get; private set; }
        public string Site { get; private set; }
        private readonly string _Run;

        public SiteFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries, one directory at a time, until it finds the
            // directory holding start.sh.
            while (!File.Exists(Path.Combine(Root, "start.sh")))
            {
                Root = Path.GetDirectoryName(Root.TrimEnd('/'));
            }
            string work = Path.Combine(Path.GetTempPath(), "kpi-tests");
            _Run = Path.Combine(work, "run");
            Site = Path.Combine(work, "site");
            // Stops any leftover run before its files are deleted; a failing stop is ignored.
            Bash("stop.sh", "");
            // Copies the site afresh and rewrites only the exact text "Database=kpi;", so the copy
            // uses kpi_test.
            Bash("rm", "-rf '" + work + "' && mkdir -p '" + work + "' && cp -r '" + Path.Combine(Root, "KPI/src") + "' '" + Site + "'"
                + " && sed -i 's/Database=kpi;/Database=kpi_test;/' '" + Path.Combine(Site, "Web.config") + "'");
            Bash("start.sh", "");
        }

        /// <summary>
        /// Runs statements on the test database, with the properties of values as @name parameters, and returns the
        /// rows they select as the mariadb client prints them (tab-separated, one line a row, no header).
        /// </summary>
        public string Sql(string sql, object values = null)
        {
            // The connection string comes from the test project's own configuration under
            // KPIDbContext.
            using (MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["KPIDbContext"].ConnectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                // Each public property of values becomes a parameter, so new { id } binds @id.
                foreach (PropertyInfo p in values == null ? new PropertyInfo[0] : values.GetType().GetProperties())
                {
                    command.Parameters.AddWithValue("@" + p.Name, p.GetValue(values));
                }
                connection.Open();
                List<string> rows = new List<string>();
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    // Reads every result set in turn, so a batch such as "INSERT ...; SELECT
                    // LAST_INSERT_ID()" returns the id.
                    do
                    {
                        while (reader.Read())
                        {
                            rows.Add(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(i => Text(reader.GetValue(i)))));
                        }
                    }
                    while (reader.NextResult());
                }
                // Returns "" when nothing is selected.
                return string.Join("\n", rows);
            }
        }

        /// <summary>
        /// Formats values as plain text: times as yyyy-MM-dd HH:mm:ss, booleans as 1 or 0, and the
        /// rest in the invariant culture; a NULL becomes "".
        /// </summary>
        private static string Text(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            if (value is bool) return (bool)value ? "1" : "0";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Counts the rows of "table WHERE ..." on the test database.
        /// </summary>
        public int Count(string from, object values = null)
        {
            // The from argument is appended after FROM, for example "MailReciever WHERE Reciever =
            // 'unit5'".
            return int.Parse(Sql("SELECT COUNT(*) FROM " + from, values));
        }

        private void Bash(string what, string args)
        {
            // A .sh name runs that script from Root and ignores args; any other name runs as a
            // command with args.
            string command = what.EndsWith(".sh") ? "bash '" + Path.Combine(Root, what) + "'" : what + " " + args;
            // The command goes inside double quotes for bash -c, so any double quotes in it are
            // escaped.
            ProcessStartInfo psi = new ProcessStartInfo("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The scripts read these variables; KPI_FRESH is set to 1 for every run.
            psi.EnvironmentVariables["KPI_PORT"] = Port.ToString();
            psi.EnvironmentVariables["KPI_FCGI_PORT"] = "9091";
            psi.EnvironmentVariables["KPI_SITE"] = Site;
            psi.EnvironmentVariables["KPI_DB"] = "kpi_test";
            psi.EnvironmentVariables["KPI_RUN"] = _Run;
            psi.EnvironmentVariables["KPI_FRESH"] = "1";
            using (Process p = Process.Start(psi))
            {
                // Reads both streams to the end before waiting, then includes them in the error on
                // failure.
                string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A failing stop is allowed, because there may be nothing running.
                if (p.ExitCode != 0 && !what.StartsWith("stop"))
                {
                    throw new InvalidOperationException(command + " failed: " + output + error);
                }
            }
        }

        public void Dispose()
        {
            Bash("stop.sh", "");
        }
    }

    /// <summary>
    /// Classes marked [Collection("site")] get this one shared SiteFixture through their
    /// constructors.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
