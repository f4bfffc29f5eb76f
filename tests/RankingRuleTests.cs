/*
 * Tests the ranking code in-process, without the site. Result files go into a temporary folder per
 * test instance, deleted in Dispose. The tests cover parsing in ReadLmBenchResults and the
 * Normalize, ApplyWeights, AddGroupAttributes and RankPerformance steps, called in that order.
 * They also cover getRankings for lightweight and hybrid sets read through an uninitialized
 * monitor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using DoCLite.BenchmarkController;
using DoCLite.Models;
using Xunit;

namespace DoCLite.Tests
{
    public class RankingRuleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "doclite-rules-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        string ResultFile(string name, int scale)
        {
            string path = Path.Combine(folder, name + ".txt");
            LmBenchFile.Write(path, name, scale);
            return path;
        }

        AmazonVm Vm(string type, int cores, float memory, float clock, int scale)
        {
            var vm = new AmazonVm(type, cores, memory, clock, "");
            // The file name includes the scale, so one type written at two scales does not
            // overwrite itself.
            vm.ReadLmBenchResults(ResultFile(type + scale, scale));
            return vm;
        }

        /* A monitor built without the web host: only the instance lists that getVM reads */
        static AmazonEC2Monitor Monitor(params NewInstance[] instances)
        {
            // No constructor runs, so every other field of the monitor keeps its default value.
            var monitor = (AmazonEC2Monitor)FormatterServices.GetUninitializedObject(typeof(AmazonEC2Monitor));
            monitor.newInstances = instances.ToList();
            monitor.oldInstances = new List<OldInstance>();
            return monitor;
        }

        [Fact]
        public void ParseReadsFixedLinesAndWordsAndDropsK()
        {
            // Scale 2 doubles everything. The process row holds 200 to 218, giving NullCall 200
            // and ShellProc 218. The bandwidth row holds 20, 40 and so on up to 180, where 100K
            // and 160K are read as 100 and 160.
            var r = Vm("m4.large", 2, 8, 2.4f, 2).results;
            Assert.Equal(new float[] { 200, 218, 1200, 1212, 1600, 1606, 400, 408, 600, 606, 800, 804, 1000, 1004, 1400, 1408, 20, 100, 160, 180 },
                new[] { r.NullCall, r.ShellProc, r.process2_0k, r.process16_64k, r.L1, r.RandomMemory, r.intBitwise, r.intModulus,
                    r.int64Bitwise, r.int64Modulus, r.floatAddition, r.floatDiv, r.doubleAddition, r.doubledDiv,
                    r.lat_pipe, r.lat_TCPConnect, r.band_Pipe, r.band_MemoryReRead, r.band_Mem_read, r.band_Mem_write });
            Assert.Equal(new[] { 2f, 8f, 2.4f }, new[] { r.vm_Cores, r.vm_Memory, r.vm_CpuClockSpeed });

            string shortFile = ResultFile("short", 1);
            // Cut to 50 lines, the file lacks the later fixed lines, and reading throws
            // ArgumentOutOfRangeException instead of returning partial results.
            File.WriteAllLines(shortFile, File.ReadAllLines(shortFile).Take(50));
            Assert.Throws<ArgumentOutOfRangeException>(() => new AmazonVm("short", 1, 1, 1, "").ReadLmBenchResults(shortFile));
        }

        /* Machine a is twice as fast as b on every benchmark; b has 16 cores to a's one, which
           counts only in parallel runs. Weights: process 1, communication 2, computation 3. */
        [Theory]
        [InlineData(true, -20f, -67f, "a")]
        [InlineData(false, -22.0625f, -69f, "a")]
        public void NormalizeThenWeightsThenGroupSumsGiveTheRanking(bool seq, float totalA, float totalB, string first)
        {
            var a = Vm("a", 1, 8, 2, 1);
            var b = Vm("b", 16, 4, 1, 2);
            var bench = new LightWeightBenchmark();
            // b is added before a, yet a still ranks first.
            bench.virtualMachines.AddRange(new[] { b, a });

            bench.Normalize();
            // Normalize divides each value by the largest across machines. NullCall 100 and 200
            // give 0.5 and 1, band_Pipe 40 and 20 give 1 and 0.5, and a's one core out of sixteen
            // gives 0.0625.
            Assert.Equal(new[] { 0.5f, 1f, 1f, 0.5f }, new[] { a.results.NullCall, b.results.NullCall, a.results.band_Pipe, b.results.band_Pipe });
            Assert.Equal(new[] { 0.5f, 0.5f, 0.0625f }, new[] { b.results.vm_Memory, b.results.vm_CpuClockSpeed, a.results.vm_Cores });

            bench.ApplyWeights(seq, 1, 2, 3);
            // Time values become negative and are multiplied by their group weight: a's NullCall
            // is 0.5 * 1, intBitwise 0.5 * 3 and lat_pipe 0.5 * 2. Bandwidth stays positive: 1 *
            // 2.
            Assert.Equal(new[] { -0.5f, -1.5f, -1f, 2f }, new[] { a.results.NullCall, a.results.intBitwise, a.results.lat_pipe, a.results.band_Pipe });
            Assert.Equal(seq ? new[] { 0.5f, 1f } : new[] { -0.5f, -1f }, new[] { b.results.vm_Memory, b.results.vm_Cores });

            bench.AddGroupAttributes(seq);
            Assert.Equal(totalA, a.totalAttributes, 3);
            Assert.Equal(totalB, b.totalAttributes, 3);
            Assert.Equal(first, bench.RankPerformance()[0].vmType);
        }

        [Fact]
        public void EmptyLightweightSetGivesEmptyRanking()
        {
            var untested = new NewInstance { InstanceType = "m4.large", vCPU = "2", Memory = "8", ClockSpeed = "2.4" };
            Assert.Empty(new LightWeightBenchmark().getRankings(Monitor(untested), true, 100, 3, 3, 3, 3));
        }

        [Fact]
        public void HybridAddsLightweightTotalOnlyToTypesInBothSets()
        {
            var both = new NewInstance { InstanceType = "m4.large", vCPU = "2", Memory = "8", ClockSpeed = "2.4",
                heavyweight = true, heavyPath = ResultFile("heavy-m4", 1), seq100Mb = true, seq100MbPath = ResultFile("light-m4", 2) };
            var heavyOnly = new NewInstance { InstanceType = "t2.micro", vCPU = "1", Memory = "1", ClockSpeed = "3.3",
                heavyweight = true, heavyPath = ResultFile("heavy-t2", 2) };
            var lightOnly = new NewInstance { InstanceType = "c4.large", vCPU = "2", Memory = "3.75", ClockSpeed = "2.9",
                seq100Mb = true, seq100MbPath = ResultFile("light-c4", 1) };

            // m4.large sums its heavyweight total -20 and its lightweight total -67, which drops
            // it below t2.micro's heavyweight -67. c4.large, with no heavyweight result, is
            // dropped.
            var ranking = new HybridBenchmark().getRankings(Monitor(both, heavyOnly, lightOnly), true, 100, 1, 2, 3, 0);

            Assert.Equal(new[] { "t2.micro", "m4.large" }, ranking.Select(vm => vm.vmType));
            Assert.Equal(-67f, ranking[0].totalAttributes, 3);
            Assert.Equal(-20f - 67f, ranking[1].totalAttributes, 3);
        }
    }
}
