/*
 * Parses one lmbench summary text file into public float fields. ReadBenchMarkResults loads every
 * line into a list, then ParseBenchmark fetches fixed lines by zero-based index, splits each on
 * spaces and converts chosen columns with float.Parse. The constructor sets only the three vm_
 * fields, so the rest stay 0 until ReadBenchMarkResults is called. A parse failure is printed and
 * rethrown, leaving fields read before it set and later ones at 0.
 */
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DoCLite.BenchmarkController
{
    /// <summary>
    /// The path given to ReadBenchMarkResults must be a local file path, since it is opened with
    /// StreamReader.
    /// </summary>
    public class LmBenchResults : IResult
    {
        /// <summary>
        /// Fields start at 0 and are overwritten only by ParseBenchmark. The ten fields from
        /// NullCall to ShellProc come from one line, columns 4 to 13.
        /// </summary>
        public float NullCall = 0;
        public float NullIO = 0;
        public float Stat = 0;
        public float OpenClose = 0;
        public float SelectTCP = 0;
        public float SignalInstall = 0;
        public float SignalCatch = 0;
        public float ForkProc = 0;
        public float ExecProc = 0;
        public float ShellProc = 0;
        /// <summary>
        /// These seven fields come from one line, columns 3 to 9, in declaration order.
        /// </summary>
        public float process2_0k = 0;
        public float process2_16k = 0;
        public float process2_64k = 0;
        public float process8_16k = 0;
        public float process8_64k = 0;
        public float process16_16k = 0;
        public float process16_64k = 0;
        /// <summary>
        /// Values are stored as read, with no unit conversion.
        /// </summary>
        public float L1 = 0;
        public float L2 = 0;
        public float MainMemory = 0;
        public float RandomMemory = 0;
        public float intBitwise = 0;
        public float intAddition = 0;
        public float intMultip = 0;
        public float intDiv = 0;
        public float intModulus = 0;
        public float int64Bitwise = 0;
        public float int64Multip = 0;
        public float int64Div = 0;
        public float int64Modulus = 0;
        public float floatAddition = 0;
        public float floatMutipli = 0;
        public float floatDiv = 0;
        public float doubleAddition = 0;
        public float doubleMultip = 0;
        public float doubledDiv = 0;
        public float lat_pipe = 0;
        public float lat_AF_Unix = 0;
        public float lat_UDP = 0;
        public float lat_TCP = 0;
        public float lat_TCPConnect = 0;
        public float band_Pipe = 0;
        public float band_AF_Unix = 0;
        public float band_TCP = 0;
        public float band_FileReRead = 0;
        public float band_MemoryReRead = 0;
        public float band_BcopyLibc = 0;
        public float band_BcopyHand = 0;
        public float band_Mem_read = 0;
        public float band_Mem_write = 0;
        /// <summary>
        /// The vm_ fields are never read from the file; they hold what the constructor was given.
        /// </summary>
        public float vm_CpuClockSpeed = 0;
        public float vm_Memory = 0;
        public float vm_Cores = 0;
        /// <summary>
        /// Arguments map by meaning, not position: cpu goes to vm_Cores, mem to vm_Memory and clock
        /// to vm_CpuClockSpeed. So new LmBenchResults(2, 4096, 2.5f) sets 2 cores and a clock of
        /// 2.5.
        /// </summary>
        public LmBenchResults(float cpu, float mem, float clock)
        {
            vm_CpuClockSpeed = clock;
            vm_Memory = mem;
            vm_Cores = cpu;

        }
        /// <summary>
        /// Reads the whole file into memory before parsing; a missing path throws from StreamReader
        /// before any field changes.
        /// </summary>
        public override void ReadBenchMarkResults(string path)
        {
            // read lmbench results from file 
            ArrayList results = new ArrayList();
            // read txt file
            using (StreamReader FileReader = new StreamReader(path))
            {
                // Blank lines are kept as entries, so the fixed indexes below still point at the
                // right lines.
                while (!FileReader.EndOfStream)
                {
                    string inputLine = FileReader.ReadLine();
                    results.Add(inputLine);
                }
            }
            ParseBenchmark(results);
        
        }
        /// <summary>
        /// Every line is read with aList[i], so a file with fewer than 89 lines throws
        /// ArgumentOutOfRangeException at the first index past its end, which the catch prints and
        /// rethrows.
        /// </summary>
        private void ParseBenchmark(ArrayList aList)
        {

            // These are zero-based line indexes into the file.
            int processLatencyLine = 18;
            // Lines are fetched by index, not in file order, so reordering the blocks below does
            // not change which line feeds which field.
            int intOperationsLine = 25;
            int int64OperationsLine = 32;
            int floatOperationsLine = 39;
            int doubleOperationsLine = 46;
            int contextSwitchLine = 53;
            int communicationLatencyLine = 60;
            int communicationBandwidthLine = 81;
            int memoryLatencyLine = 88;
            // The first token on this line is only printed, not stored or checked.
            int fileNameLine = 11;
            string sTmp = "";
            // get benchmark file name
            try
            {
                sTmp = aList[fileNameLine].ToString();
                // RemoveEmptyEntries drops the empty strings that runs of spaces leave, so column
                // numbers count words: "a   b c" gives ["a","b","c"] and parts[1] is "b".
                string[] partsTmp = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                string fileName = partsTmp[0];
                // lmbenchresult_intel06-2C-2.50GHz-4609.lqd
                Console.WriteLine("filename: " + fileName);
                // Tokens before column 4 are skipped; a line with fewer than 14 tokens throws
                // IndexOutOfRangeException at the first missing column.
                sTmp = aList[processLatencyLine].ToString();
                // float.Parse uses the current culture, so the numbers must use that culture's
                // decimal separator.
                string[] parts = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);


                /*NullCall*/
                this.NullCall = float.Parse(parts[4]);
                /*NullIO*/
                this.NullIO = float.Parse(parts[5]);
                /*Stat*/
                this.Stat = float.Parse(parts[6]);
                /*OpenClose*/
                this.OpenClose = float.Parse(parts[7]);
                /*SelectTCP*/
                this.SelectTCP = float.Parse(parts[8]);
                /*SignalInstall*/
                this.SignalInstall = float.Parse(parts[9]);
                /*SignalCatch*/
                this.SignalCatch = float.Parse(parts[10]);
                /*ForkProc*/
                this.ForkProc = float.Parse(parts[11]);
                /*ExecProc*/
                this.ExecProc = float.Parse(parts[12]);
                /*ShellProc*/
                this.ShellProc = float.Parse(parts[13]);




                // PROCESS RESULTS 2 PROCESSES
                sTmp = aList[contextSwitchLine].ToString();
                // Context switch values start one column earlier than the process latency ones, at
                // index 3.
                string[] parts1 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                // Prints the raw line and its fourth token, which is the value process2_0k takes
                // next.
                Console.WriteLine("-->" + sTmp);
                Console.WriteLine(parts1[3]);
                /*process2_0k*/
                this.process2_0k = float.Parse(parts1[3]);
                /*process2_16k*/
                this.process2_16k = float.Parse(parts1[4]);
                /*process2_64k*/
                this.process2_64k = float.Parse(parts1[5]);
                // PROCESS RESULTS 8 PROCESSES
                /*process8_16k*/
                this.process8_16k = float.Parse(parts1[6]);
                /*process8_64k*/
                this.process8_64k = float.Parse(parts1[7]);
                // PROCESS RESULTS 16 PROCESSES
                /*process16_16k*/
                this.process16_16k = float.Parse(parts1[8]);
                /*process16_64k*/
                this.process16_64k = float.Parse(parts1[9]);
                // MEMORY LATENCIES
                sTmp = aList[memoryLatencyLine].ToString();
                string[] parts2 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                /*L1*/
                this.L1 = float.Parse(parts2[4]);
                /*L2*/
                this.L2 = float.Parse(parts2[5]);
                /*MainMemory*/
                this.MainMemory = float.Parse(parts2[6]);
                /*RandomMemory*/
                this.RandomMemory = float.Parse(parts2[7]);
                // INTEGER OPERATIONS  
                sTmp = aList[intOperationsLine].ToString();
                string[] parts3 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                /*intBitwise*/
                this.intBitwise = float.Parse(parts3[3]);
                /*intAddition*/
                this.intAddition = float.Parse(parts3[4]);
                /*intMultip*/
                this.intMultip = float.Parse(parts3[5]);
                /*intDiv*/
                this.intDiv = float.Parse(parts3[6]);
                /*intModulus*/
                this.intModulus = float.Parse(parts3[7]);
                // 64-bit ints
                sTmp = aList[int64OperationsLine].ToString();
                string[] parts4 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                /*int64Bitwise*/
                this.int64Bitwise = float.Parse(parts4[3]);
                /*int64Multip*/
                this.int64Multip = float.Parse(parts4[4]);
                /*int64Div*/
                this.int64Div = float.Parse(parts4[5]);
                /*int64Modulus*/
                this.int64Modulus = float.Parse(parts4[6]);

                //floats
                sTmp = aList[floatOperationsLine].ToString();
                string[] parts5 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                /*floatAddition*/
                this.floatAddition = float.Parse(parts5[3]);
                /*floatMutipli*/
                this.floatMutipli = float.Parse(parts5[4]);
                /*floatDiv*/
                this.floatDiv = float.Parse(parts5[5]);
                //doubles
                sTmp = aList[doubleOperationsLine].ToString();
                string[] parts6 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                /*doubleAddition*/
                this.doubleAddition = float.Parse(parts6[3]);
                /*doubleMultip*/
                this.doubleMultip = float.Parse(parts6[4]);
                /*doubledDiv*/
                this.doubledDiv = float.Parse(parts6[5]);



                // communication latencies
                sTmp = aList[communicationLatencyLine].ToString();
                string[] parts7 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                /* lat_pipe*/
                this.lat_pipe = float.Parse(parts7[4]);
                /* lat_AF_Unix*/
                this.lat_AF_Unix = float.Parse(parts7[5]);
                /* lat_UDP*/
                this.lat_UDP = float.Parse(parts7[6]);
                /* lat_TCP*/
                this.lat_TCP = float.Parse(parts7[7]);
                /* lat_TCPConnect*/
                this.lat_TCPConnect = float.Parse(parts7[8]);





                // communication bandwidth
                sTmp = aList[communicationBandwidthLine].ToString();
                // Any K is removed from columns 7 and 10 before parsing, so "512K" becomes 512
                // with no scaling. A K in any other column makes float.Parse throw
                // FormatException.
                string[] parts8 = sTmp.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                /*band_Pipe*/
                this.band_Pipe = float.Parse(parts8[3]);
                /*band_AF_Unix*/
                this.band_AF_Unix = float.Parse(parts8[4]);
                /*band_TCP*/
                this.band_TCP = float.Parse(parts8[5]);
                /*band_FileReRead*/
                this.band_FileReRead = float.Parse(parts8[6]);
                /*band_MemoryReRead*/
                this.band_MemoryReRead = float.Parse(parts8[7].Replace("K", ""));
                /*band_BcopyLibc*/
                this.band_BcopyLibc = float.Parse(parts8[8]);
                /*band_BcopyHand*/
                this.band_BcopyHand = float.Parse(parts8[9]);
                /*band_Mem_read*/
                this.band_Mem_read = float.Parse(parts8[10].Replace("K", ""));
                /*band_Mem_write*/
                this.band_Mem_write = float.Parse(parts8[11]);

            } catch(Exception ex) { Console.WriteLine(ex.ToString()); throw; }
        }
    }
}
