using System;

namespace DoCLite.BenchmarkController
{
    /*  IVirtualMachine Object */
    /*   vmtype, vCpu etc are properties associated with a virutalmachine */
    /*  LMBenchresults represents the lmbench benchmark results of the machine. */
    public abstract class IVirtualMachine
    {
        /// <summary>
        /// Public fields with no defaults; each subclass fills them itself, as AmazonVm does in its
        /// constructor.
        /// </summary>
        public string vmType;
        public int vCpu;
        public float memory;
        public string region;
        public float clockSpeed;
        public float totalAttributes;
        public LmBenchResults results;
    }
}
