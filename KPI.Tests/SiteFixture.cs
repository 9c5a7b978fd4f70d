using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace KPI.Tests
{
    /// <summary>
    /// Starts a copy of the site with start.sh, on its own ports, against its own database (kpi_test) loaded
    /// afresh from the schema, the portal stand-in and the seed; stop.sh ends it.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const int Port = 8091;
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string Root { get; private set; }
        public string Site { get; private set; }
        private readonly string _Run;

        public SiteFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "start.sh")))
            {
                Root = Path.GetDirectoryName(Root.TrimEnd('/'));
            }
            string work = Path.Combine(Path.GetTempPath(), "kpi-tests");
            _Run = Path.Combine(work, "run");
            Site = Path.Combine(work, "site");
            Bash("stop.sh", "");
            Bash("rm", "-rf '" + work + "' && mkdir -p '" + work + "' && cp -r '" + Path.Combine(Root, "002_KPI/src") + "' '" + Site + "' && rm -rf '"
                + Path.Combine(Site, "obj") + "' && sed -i 's/Database=kpi;/Database=kpi_test;/' '" + Path.Combine(Site, "Web.config") + "'");
            Bash("start.sh", "");
        }

        /// <summary>
        /// Runs a statement on the test database and returns what the client prints (tab-separated, no header).
        /// </summary>
        public string Sql(string sql)
        {
            return Bash("mariadb", "-uroot -N --default-character-set=utf8mb4 kpi_test", sql).Trim();
        }

        /// <summary>
        /// Counts the rows of "table WHERE ..." on the test database.
        /// </summary>
        public int Count(string from)
        {
            return int.Parse(Sql("SELECT COUNT(*) FROM " + from));
        }

        private string Bash(string what, string args, string input = null)
        {
            string command = what.EndsWith(".sh") ? "bash '" + Path.Combine(Root, what) + "'" : what + " " + args;
            ProcessStartInfo psi = new ProcessStartInfo("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true
            };
            psi.EnvironmentVariables["KPI_PORT"] = Port.ToString();
            psi.EnvironmentVariables["KPI_FCGI_PORT"] = "9091";
            psi.EnvironmentVariables["KPI_SITE"] = Site;
            psi.EnvironmentVariables["KPI_DB"] = "kpi_test";
            psi.EnvironmentVariables["KPI_RUN"] = _Run;
            psi.EnvironmentVariables["KPI_FRESH"] = "1";
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(input ?? string.Empty);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0 && !what.StartsWith("stop"))
                {
                    throw new InvalidOperationException(command + " failed: " + output + error);
                }
                return output;
            }
        }

        public void Dispose()
        {
            Bash("stop.sh", "");
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
