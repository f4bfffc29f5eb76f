namespace DoCLite.BenchmarkController
{
    /* One AmazonVM will contain set of LmBenchResults */
    /* The constructor creates the LmBenchResults for this machine */
    public class AmazonVm : IVirtualMachine
    {
        public AmazonVm(string vmType, int vCpu, float memory, float clockSpeed, string region)
        {
            this.vmType = vmType;
            this.vCpu = vCpu;
            this.memory = memory;
            this.region = region;
            this.results = new LmBenchResults(vCpu, memory, clockSpeed);
        }

        /* Read the corresponding benchmark results file ex: m1.small.txt*/
        public void ReadLmBenchResults(string path)
        {
            // Parsing goes to the results object built in the constructor, so call this only after
            // construction, with one results file per machine.
            this.results.ReadBenchMarkResults(path);
        }
    }
}
