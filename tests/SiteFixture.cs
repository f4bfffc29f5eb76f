/*
 * Sets up one running copy of the site for all classes in the Site collection and gives tests a
 * cookie-keeping HTTP client for it. The fixture walks up to start.sh, copies five parts of src
 * into a fresh temporary root and points the FTPServer setting at a free port. It then runs
 * start.sh with the other ports in environment variables, and returns only once the FTP, EC2 and
 * web ports accept connections and / answers OK.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Amazon.EC2;
using Xunit;

namespace DoCLite.Tests
{
    /* Starts the site with the README's start command (start.sh) on a temporary copy of src/,
       since jobs write into App_Data and Web.config, and stops everything it started. */
    public class SiteFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "doclite-test-" + Guid.NewGuid().ToString("N"));
        public readonly string Site;
        public readonly string FtpRoot;
        /// <summary>
        /// Each port comes from FreePort, which asks the OS for one and releases it at once so
        /// start.sh can bind it.
        /// </summary>
        public readonly int Port = FreePort();
        public readonly int Ec2Port = FreePort();
        readonly Process process;

        public SiteFixture()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary folder until it reaches a folder holding start.sh.
            while (!File.Exists(Path.Combine(repo, "start.sh")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Site = Path.Combine(Root, "site");
            FtpRoot = Path.Combine(Root, "run", "ftp");
            foreach (string name in new[] { "Web.config", "Global.asax", "Views", "App_Data", "bin" })
                CopyTree(Path.Combine(repo, "src", name), Path.Combine(Site, name));
            int ftpPort = FreePort();
            string config = Path.Combine(Site, "Web.config");
            // The FTP port reaches the started processes only through this setting; the fixture
            // later waits until that port accepts connections.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"FTPServer\" value=\"[^\"]*\"", "key=\"FTPServer\" value=\"localhost:" + ftpPort + "\""));

            // setsid runs bash as leader of a new process group whose id is this process's id.
            // Dispose can therefore signal the script and every child it started in one call.
            var start = new ProcessStartInfo("setsid", "bash " + Path.Combine(repo, "start.sh") + " " + Site) { UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = Port.ToString();
            start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["EC2_PORT"] = Ec2Port.ToString();
            start.EnvironmentVariables["RUN_DIR"] = Path.Combine(Root, "run");
            process = Process.Start(start);

            // One three-minute deadline covers all the waits below together.
            DateTime deadline = DateTime.Now.AddMinutes(3);
            foreach (int port in new[] { ftpPort, Ec2Port })
                while (!Listening(port))
                    Wait(deadline);
            // The web port may accept connections before the site answers, so polling continues
            // until / returns OK.
            while (!Listening(Port) || new SiteClient(this).Get("/").Status != HttpStatusCode.OK)
                Wait(deadline);
        }

        public void Dispose()
        {
            // The negative id sends SIGTERM to the whole process group.
            Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
            process.WaitForExit(20000);
            Directory.Delete(Root, true);
        }

        /* A client for the moto EC2 stand-in, in the region where the app's instances land */
        public AmazonEC2Client Ec2()
        {
            return new AmazonEC2Client("testing", "testing", new AmazonEC2Config { ServiceURL = "http://127.0.0.1:" + Ec2Port, AuthenticationRegion = "us-east-1" });
        }

        /* Writes an lmbench result file for a type into one of the site's benchmark folders */
        public void PlaceResult(string folder, string type, int scale)
        {
            // For example, folder Light/LMbench/Seq/100Mb and type t2.micro give
            // App_Data/Benchmarks/Light/LMbench/Seq/100Mb/t2.micro.txt, the same tree that a pull
            // fills.
            string path = Path.Combine(Site, "App_Data", "Benchmarks", folder, type + ".txt");
            LmBenchFile.Write(path, type, scale);
        }

        static void Wait(DateTime deadline)
        {
            // Past the deadline it throws; otherwise it sleeps half a second, so callers poll
            // twice a second.
            if (DateTime.Now > deadline)
                throw new TimeoutException("the site did not start");
            Thread.Sleep(500);
        }

        static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick an unused port, which is read back from the bound endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            // Files are copied and directories recurse over their entries, so an empty directory
            // is not recreated.
            if (File.Exists(from))
            {
                File.Copy(from, to);
                return;
            }
            foreach (string entry in Directory.GetFileSystemEntries(from))
                CopyTree(entry, Path.Combine(to, Path.GetFileName(entry)));
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit build one SiteFixture for every class marked with this
    /// collection name and dispose it after the last of them.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /* One browser session against the started site: keeps cookies, does not follow redirects */
    public class SiteClient
    {
        public class Reply
        {
            public HttpStatusCode Status;
            public string Location;
            public string Body;
        }

        readonly HttpClient http;

        public SiteClient(SiteFixture site)
        {
            // Redirects are not followed, so tests can read Location, and the cookie container
            // keeps the session between requests.
            var handler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() };
            http = new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:" + site.Port), Timeout = TimeSpan.FromMinutes(3) };
        }

        public static SiteClient LoggedIn(SiteFixture site)
        {
            var client = new SiteClient(site);
            Assert.Equal("/Home", client.Post("/Login/LogOn", "username", "admin", "password", "doclite").Location);
            return client;
        }

        public Reply Get(string path)
        {
            return Read(http.GetAsync(path).Result);
        }

        /* Posts a form; the arguments are name, value, name, value, ... and a name may repeat */
        public Reply Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            // Pairs are sent in order, so repeated names such as InstanceId all reach the server.
            return Read(http.PostAsync(path, new FormUrlEncodedContent(pairs)).Result);
        }

        static Reply Read(HttpResponseMessage response)
        {
            return new Reply
            {
                Status = response.StatusCode,
                Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString,
                Body = response.Content.ReadAsStringAsync().Result
            };
        }

        /* The cell texts of the table row whose second or first cell holds the given text */
        public static List<string> Row(string html, string key)
        {
            // Singleline lets a row and its cells span lines, and the lazy patterns stop at the
            // first closing tag.
            foreach (Match row in Regex.Matches(html, "<tr>(.*?)</tr>", RegexOptions.Singleline))
            {
                var cells = Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>().Select(c => c.Groups[1].Value.Trim()).ToList();
                // Returns the first row whose first or second trimmed cell equals key, or null if
                // none does.
                if (cells.Take(2).Contains(key))
                    return cells;
            }
            return null;
        }
    }
}
