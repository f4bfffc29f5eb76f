/*
 * Checks the overview page and its preference form against the shared running site. Tests seed
 * lmbench result files either into the FTP folder or straight into App_Data. They then post the
 * form through Request as a logged-in SiteClient and read the resulting tables with SiteClient.Row
 * and RankedTypes. Placed files are never removed, so they stay visible to later tests on the same
 * fixture.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace DoCLite.Tests
{
    [Collection("Site")]
    public class HomeTests
    {
        readonly SiteFixture site;

        public HomeTests(SiteFixture site)
        {
            this.site = site;
        }

        /* Posts the overview's form with weights 3 and the given button */
        static SiteClient.Reply Request(SiteClient client, string button, string processing, string benchmarkMem, bool hybrid = false)
        {
            // Names and values alternate as Post expects. The pressed button goes in as a field of
            // its own, the way a browser sends the clicked submit button, with an arbitrary value.
            var fields = new[] { "memory", "3", "processor", "3", "computation", "3", "storage", "3",
                "processing", processing, "benchmarkMem", benchmarkMem, button, "x" };
            // An unchecked checkbox sends nothing, so leaving this pair out is how hybrid off is
            // posted.
            if (hybrid)
                fields = fields.Concat(new[] { "Hybrid", "on" }).ToArray();
            return client.Post("/Home/UserRequest", fields);
        }

        static string[] RankedTypes(string page)
        {
            // Finds the rows whose first or second cell is rank 1, 2 and 3, stops at the first
            // missing rank and returns each row's second cell. With only two ranked rows, the rank
            // 3 lookup gives null and two types come back; ranks beyond 3 are never read.
            return new[] { "1", "2", "3" }.Select(rank => SiteClient.Row(page, rank)).TakeWhile(row => row != null).Select(row => row[1]).ToArray();
        }

        [Fact]
        public void OverviewListsTypesAndFormStartsFromLastPreferences()
        {
            var client = SiteClient.LoggedIn(site);
            client.Post("/Home/UserRequest", "memory", "1", "processor", "2", "computation", "4", "storage", "5",
                "processing", "Parallel", "benchmarkMem", "500", "generate", "x");
            var page = client.Get("/Home").Body;
            Assert.Equal(new[] { "t2.micro", "1", "1", "3.3", "hvm" }, SiteClient.Row(page, "t2.micro").Take(5));
            Assert.Equal(new[] { "m1.small", "1", "1.7", "2.0", "pv" }, SiteClient.Row(page, "m1.small").Take(5));
            Assert.Contains("action=\"/Home/UserRequest\"", page);
            Assert.Contains("name=\"memory\" value=\"1\"", page);
            Assert.Contains("name=\"processor\" value=\"2\"", page);
            Assert.Contains("name=\"computation\" value=\"4\"", page);
            Assert.Contains("name=\"storage\" value=\"5\"", page);
            Assert.Contains("value=\"Parallel\" checked", page);
            Assert.Contains("name=\"benchmarkMem\" value=\"500\" checked", page);
            Assert.Contains("name=\"Hybrid\"", page);
            Assert.Contains("name=\"pull\"", page);
            Assert.Contains("name=\"generate\"", page);
        }

        [Fact]
        public void PullFetchesResultsFromFtpIntoAppData()
        {
            /* a listing longer than one network read, and a subdirectory that cannot be downloaded */
            string[] folders = new[] { "Seq/1000Mb/t2.medium.txt", "Parr/1000Mb/c4.large.txt" }
                .Concat(Enumerable.Range(1, 60).Select(i => "Seq/500Mb/unknown-type-" + i + ".txt")).ToArray();
            foreach (string file in folders)
                LmBenchFile.Write(Path.Combine(site.FtpRoot, "Benchmarks/Light/LMbench", file), "x", 1);
            // An empty directory inside a pulled folder. The pull must still redirect normally,
            // and the check below shows the directory is left on the FTP side.
            string subdirectory = Path.Combine(site.FtpRoot, "Benchmarks/Light/LMbench/Seq/100Mb/pending");
            Directory.CreateDirectory(subdirectory);
            var client = SiteClient.LoggedIn(site);
            Assert.Equal("/Home", Request(client, "pull", "Sequential", "100").Location);
            Assert.True(Directory.Exists(subdirectory));
            // Each file must be moved, not copied: it is gone from the FTP tree and present at the
            // same relative path under App_Data.
            foreach (string file in folders)
            {
                Assert.False(File.Exists(Path.Combine(site.FtpRoot, "Benchmarks/Light/LMbench", file)));
                Assert.True(File.Exists(Path.Combine(site.Site, "App_Data/Benchmarks/Light/LMbench", file)));
            }
            var page = client.Get("/Home").Body;
            // Cell 7 follows the sequential 1000Mb folder and cell 10 the parallel one, so
            // c4.large, pulled only from Parr, shows - in cell 7.
            Assert.Equal("found", SiteClient.Row(page, "t2.medium")[7]);
            Assert.Equal("found", SiteClient.Row(page, "c4.large")[10]);
            Assert.Equal("-", SiteClient.Row(page, "c4.large")[7]);
        }

        [Fact]
        public void LightweightRankingOrdersTypesBySequentialOrParallelResults()
        {
            // A lower scale is faster on every benchmark. The sequential order is therefore
            // t2.micro (1), m4.large (2), m1.small (4), and the parallel order is m4.large (1),
            // m1.small (2), t2.micro (4).
            site.PlaceResult("Light/LMbench/Seq/100Mb", "t2.micro", 1);
            site.PlaceResult("Light/LMbench/Seq/100Mb", "m4.large", 2);
            site.PlaceResult("Light/LMbench/Seq/100Mb", "m1.small", 4);
            site.PlaceResult("Light/LMbench/Parr/100Mb", "t2.micro", 4);
            site.PlaceResult("Light/LMbench/Parr/100Mb", "m4.large", 1);
            site.PlaceResult("Light/LMbench/Parr/100Mb", "m1.small", 2);
            var client = SiteClient.LoggedIn(site);

            var sequential = Request(client, "generate", "Sequential", "100").Body;
            Assert.Equal(new[] { "t2.micro", "m4.large", "m1.small" }, RankedTypes(sequential));
            Assert.Equal(new[] { "1", "t2.micro", "1", "1", "-3.75" }, SiteClient.Row(sequential, "1"));

            var parallel = Request(client, "generate", "Parallel", "100").Body;
            Assert.Equal(new[] { "m4.large", "m1.small", "t2.micro" }, RankedTypes(parallel));
            Assert.Equal(new[] { "1", "m4.large", "2", "8" }, SiteClient.Row(parallel, "1").Take(4));
        }

        [Fact]
        public void HybridRankingAddsLightweightTotalToHeavyweightScore()
        {
            // r3.large is faster on the heavyweight set but also has a lightweight result, whose
            // negative total is added to its score. At -144 it falls below t2.micro at -109.5.
            // c1.medium has only a lightweight result and is left out of the ranking.
            site.PlaceResult("Heavy/LMbench", "t2.micro", 2);
            site.PlaceResult("Heavy/LMbench", "r3.large", 1);
            site.PlaceResult("Light/LMbench/Seq/500Mb", "r3.large", 2);
            site.PlaceResult("Light/LMbench/Seq/500Mb", "c1.medium", 1);
            var client = SiteClient.LoggedIn(site);

            var page = Request(client, "generate", "Sequential", "500", true).Body;
            Assert.Equal(new[] { "t2.micro", "r3.large" }, RankedTypes(page));
            Assert.Equal("-109.5", SiteClient.Row(page, "t2.micro")[4]);
            Assert.Equal("-144", SiteClient.Row(page, "r3.large")[4]);
        }
    }
}
