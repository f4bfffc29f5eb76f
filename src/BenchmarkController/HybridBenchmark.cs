/*
 * Ranks virtual machines by combining two benchmark passes. getRankings first loads and ranks the
 * lightweight set in its own LightWeightBenchmark, then loads the other set into the base list and
 * runs the same steps on it. Before the final ranking, each machine's totalAttributes gains the
 * lightweight total of the machine with the same vmType.
 */
using DoCLite.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace DoCLite.BenchmarkController
{
    public class HybridBenchmark : IBenchmark
    {
        LightWeightBenchmark lightweightBenchmark;
        public HybridBenchmark()
        {
            this.lightweightBenchmark = new LightWeightBenchmark();
        }

        public override List<IVirtualMachine> GeneratePerformanceRanks(bool seq, int w1, int w2, int w3, int w4)
        {
            Normalize();
            ApplyWeights(seq, w1, w2, w3);
            AddGroupAttributes(seq);
            CombineWeight();
            return RankPerformance();
        }

        private void CombineWeight()
        {
            // Every entry is cast to AmazonVm, so any other IVirtualMachine type in the list
            // throws InvalidCastException.
            foreach (AmazonVm historicVirtualMachine in virtualMachines)
            {
                // Takes the first lightweight entry with an equal vmType; a machine with no match
                // keeps its own total.
                var lightWeightEquivalent = this.lightweightBenchmark.virtualMachines.FirstOrDefault(s => s.vmType.Equals(historicVirtualMachine.vmType));
                if (lightWeightEquivalent != null)
                {
                    historicVirtualMachine.totalAttributes += lightWeightEquivalent.totalAttributes;
                }
            }
        }

        public List<IVirtualMachine> getRankings(AmazonEC2Monitor info,bool seq, int memory, int w1, int w2, int w3, int w4)
        {
            // The lightweight pass has to run first so its totals exist when CombineWeight adds
            // them. Both lists are appended to, not cleared.
            this.lightweightBenchmark.virtualMachines.AddRange(this.lightweightBenchmark.getVM(true, info, seq, memory));
            this.lightweightBenchmark.GeneratePerformanceRanks(seq, w1, w2, w3, w4);
            virtualMachines.AddRange(getVM(false, info, seq, memory));

            return GeneratePerformanceRanks(seq, w1, w2, w3, w4);
        }

    }
}
