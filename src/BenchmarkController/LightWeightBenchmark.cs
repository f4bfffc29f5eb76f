/*
 * Ranks the lightweight benchmark set on its own. getRankings appends the machines from
 * getVM(true, ...) to the base list, then runs the normalize, weight, group and rank steps on
 * them.
 */
using Amazon;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.S3;
using Amazon.S3.Model;
using DoCLite.Models;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace DoCLite.BenchmarkController
{
    public class LightWeightBenchmark : IBenchmark
    {
        public LightWeightBenchmark()
        {
        }
        public List<IVirtualMachine> getRankings(AmazonEC2Monitor info, bool sequential, int memory, int w1, int w2, int w3, int w4)
        {
            virtualMachines.AddRange(getVM(true, info, sequential, memory));
            return GeneratePerformanceRanks(sequential, w1, w2, w3, w4);
        }
        public override List<IVirtualMachine> GeneratePerformanceRanks(bool seq, int w1, int w2, int w3, int w4)
        {
            // An empty list skips every step and returns a new empty list instead of ranking.
            if (virtualMachines.Count > 0)
            {
                Normalize();
                ApplyWeights(seq, w1, w2, w3);
                AddGroupAttributes(seq);
                return RankPerformance();
            }
            else
            {
                return new List<IVirtualMachine>();
            }

        }
    }
}
