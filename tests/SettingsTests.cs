/*
 * Checks that the settings form shows the values stored in the site's Web.config and that Update
 * writes trimmed values back to that file.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace DoCLite.Tests
{
    [Collection("Site")]
    public class SettingsTests
    {
        readonly SiteFixture site;

        public SettingsTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void SettingsPageShowsWebConfigValuesInUpdateForm()
        {
            var page = SiteClient.LoggedIn(site).Get("/Settings").Body;
            string config = File.ReadAllText(Path.Combine(site.Site, "Web.config"));
            Assert.Contains("action=\"/Settings/Update\"", page);
            // Pairs of form field name and Web.config key, in that order.
            string[] fields = { "accesKey", "AccessKey", "secretKey", "SecretKey", "ftpserver", "FTPServer", "ftpusername", "FtpUser", "ftppassword", "FtpPassword" };
            for (int i = 0; i < fields.Length; i += 2)
            {
                string value = Regex.Match(config, "key=\"" + fields[i + 1] + "\" value=\"([^\"]*)\"").Groups[1].Value;
                // A missing key would give an empty value, and the check below would then pass on
                // any empty field.
                Assert.NotEqual("", value);
                Assert.Contains("name=\"" + fields[i] + "\" value=\"" + value + "\"", page);
            }
        }

        [Fact]
        public void UpdateSavesTrimmedValuesIntoWebConfig()
        {
            var client = SiteClient.LoggedIn(site);
            // The current FTP server is posted back unchanged, because the fixture pointed it at
            // its own FTP port and other tests pull from there.
            string ftpServer = Regex.Match(client.Get("/Settings").Body, "name=\"ftpserver\" value=\"([^\"]*)\"").Groups[1].Value;
            var page = client.Post("/Settings/Update", "accesKey", "testing", "secretKey", "  changed-secret ",
                "ftpserver", ftpServer, "ftpusername", "benchmark", "ftppassword", "benchmark").Body;
            Assert.Contains("name=\"secretKey\" value=\"changed-secret\"", page);
            Assert.Contains("key=\"SecretKey\" value=\"changed-secret\"", File.ReadAllText(Path.Combine(site.Site, "Web.config")));
        }
    }
}
