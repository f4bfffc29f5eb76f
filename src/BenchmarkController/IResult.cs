using Amazon.S3;
using Amazon.S3.Model;

namespace DoCLite.BenchmarkController
{
    /// <summary>
    /// Base for parsers that fill their fields from one benchmark result file on disk.
    /// </summary>
    public abstract class IResult
    {
        // read  *.lqd benchmark results file 
        public abstract void ReadBenchMarkResults(string path);
    }
}
