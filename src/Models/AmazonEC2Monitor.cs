/*
 * Loads the catalogue of current and previous EC2 instance types from two CSV files, then marks
 * each type with the benchmark result files found for it under App_Data, and also reports the
 * account's live instances. The constructor must run the two CSV reads before the folder scan,
 * because the scan looks each file name up in both lists. Static fields hold the ranking
 * preferences; they are shared by every instance and every request and are overwritten by the home
 * page's ranking form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon;


namespace DoCLite.Models
{
    public class AmazonEC2Monitor : ICloudMonitor
    {
        /// <summary>
        /// Types from New.csv; the folder scan checks this list first.
        /// </summary>
        public List<NewInstance> newInstances = new List<NewInstance>();
        /// <summary>
        /// Types from Old.csv, consulted only for names absent from the current list.
        /// </summary>
        public List<OldInstance> oldInstances = new List<OldInstance>();

        /* Default user preferences */
        public static int memory = 3;
        /// <summary>
        /// These defaults apply until a ranking post replaces them for all requests.
        /// </summary>
        public static int computation = 3;
        public static int communication = 3;
        public static int storage = 3;
        public static bool sequential = true;
        public static int benchMem = 100;
        public static bool hybrid=false;

        /// <summary>
        /// Read through HttpContext.Current, so the monitor can only be constructed while a request
        /// is being handled; the folder constants below are appended to this root.
        /// </summary>
        string applicationPath = HttpContext.Current.Server.MapPath("~");
        /// <summary>
        /// These seven values double as keys: searchForBenchmarkResults compares its argument to
        /// them by string equality to choose which flag to set.
        /// </summary>
        static string pathLightSeq100 = "/App_Data/Benchmarks/Light/LMbench/Seq/100Mb";
        static string pathLightSeq500 = "/App_Data/Benchmarks/Light/LMbench/Seq/500Mb";
        static string pathLightSeq1000 = "/App_Data/Benchmarks/Light/LMbench/Seq/1000Mb";
        static string pathLightParr100 = "/App_Data/Benchmarks/Light/LMbench/Parr/100Mb";
        static string pathLightParr500 = "/App_Data/Benchmarks/Light/LMbench/Parr/500Mb";
        static string pathLightParr1000 = "/App_Data/Benchmarks/Light/LMbench/Parr/1000Mb";
        static string pathHeavy = "/App_Data/Benchmarks/Heavy/LMbench";

        /* Initalising monitor and looking for benchmark results.*/
        public AmazonEC2Monitor()
        {
            // Order matters: both lists must be filled before setBenchmarkFileDetected looks up
            // file names in them.
            readOldInstancesInfo();
            readNewInstanceInfo();
            setBenchmarkFileDetected();
        }


        /* Reading Old Instance Info */
        private void readOldInstancesInfo()
        {
            // Paths are built from the application root, so the CSV files must sit under
            // App_Data/InstanceInfo.
            string line, oldPath = applicationPath +"/App_Data/InstanceInfo/Old.csv";
            using (var reader = new StreamReader(oldPath))
            {
                // Skips the header row.
                reader.ReadLine();
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    // Empty fields are dropped by RemoveEmptyEntries, so a blank cell shifts later
                    // columns left, and a row with fewer than ten values throws
                    // IndexOutOfRangeException below.
                    var row = line.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    OldInstance instance = new OldInstance();
                    instance.InstanceFamily = row[0];
                    instance.InstanceType = row[1];
                    instance.ProcessorArch = row[2];
                    instance.vCPU = row[3];
                    instance.Memory = row[4];
                    instance.InstanceStorage = row[5];
                    instance.EBSoptimizedAvailable = row[6];
                    instance.NetworkPerformance = row[7];
                    instance.ClockSpeed = row[8];
                    instance.Virtualization = row[9];
                    oldInstances.Add(instance);
                }
            }
        }

        /* Reading New Instance Info */
        private void readNewInstanceInfo()
        {
            string line, newPath = applicationPath +"/App_Data/InstanceInfo/New.csv";
 
            using (var reader = new StreamReader(newPath))
            {
                reader.ReadLine();
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    // Same splitting rules as Old.csv, but thirteen columns are expected, with the
                    // instance type first.
                    var row = line.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    NewInstance instance = new NewInstance();

                    instance.InstanceType = row[0];
                    instance.vCPU = row[1];
                    instance.Memory = row[2];
                    instance.Storage = row[3];
                    instance.NetworkingPerformance = row[4];
                    instance.PhysicalProcessor = row[5];
                    instance.ClockSpeed = row[6];
                    instance.IntelAVX = row[7];
                    instance.IntelAVX2 = row[8];
                    instance.IntelTurbo = row[9];
                    instance.EbsOpt = row[10];
                    instance.EnhancedNetworking = row[11];
                    instance.Virtualization = row[12];
                    newInstances.Add(instance);
                }
            }
        }

        /* Looking for benchmarkresult files and updating its information within the associated instance element*/
        private void setBenchmarkFileDetected()
        {
           

            // Every folder must exist, or Directory.GetFiles throws DirectoryNotFoundException and
            // the constructor fails.
            searchForBenchmarkResults(pathLightSeq100);
            searchForBenchmarkResults(pathLightSeq500);
            searchForBenchmarkResults(pathLightSeq1000);


            searchForBenchmarkResults(pathLightParr100);
            searchForBenchmarkResults(pathLightParr500);
            searchForBenchmarkResults(pathLightParr1000);
            

            
            searchForBenchmarkResults(pathHeavy);

           

        }

        /// <summary>
        /// Called once per result folder by setBenchmarkFileDetected; only files directly inside
        /// the folder are considered.
        /// </summary>
        public void searchForBenchmarkResults(string specificFolder)
        {
            /* Loading all file names from associate path */
            string[] filePaths = Directory.GetFiles(applicationPath + specificFolder, "*.*", SearchOption.TopDirectoryOnly);

            foreach (string filePath in filePaths)
            {

                // The file name minus ".txt" is taken as the instance type, so "m3.medium.txt"
                // becomes "m3.medium"; Replace removes the text wherever it occurs, not only at
                // the end.
                string fileName = Path.GetFileName(filePath).Replace(".txt", "");

                // Matching is case-sensitive and Find takes the first entry on duplicates; the
                // older list is searched only when the current list has no match, so a type in
                // both files is flagged only in the current list.
                NewInstance searchResult = newInstances.Find(x => x.InstanceType.Equals(fileName));
                if (searchResult != null)
                {
                    // A folder not equal to one of the seven constants still finds matches but
                    // sets no flag.
                    if (specificFolder.Equals(pathLightSeq100))
                    {
                        searchResult.seq100Mb = true;
                        searchResult.seq100MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathLightSeq500))
                    {
                        searchResult.seq500Mb = true;
                        searchResult.seq500MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathLightSeq1000))
                    {
                        searchResult.seq1000Mb = true;
                        searchResult.seq1000MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathLightParr100))
                    {
                        searchResult.parr100Mb = true;
                        searchResult.parr100MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathLightParr500))
                    {
                        searchResult.parr500Mb = true;
                        searchResult.parr500MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathLightParr1000))
                    {
                        searchResult.parr1000Mb = true;
                        searchResult.parr1000MbPath = filePath;
                    }
                    else if (specificFolder.Equals(pathHeavy))
                    {
                        searchResult.heavyweight = true;
                        searchResult.heavyPath = filePath;
                    }
                }
                else
                {
                    // Files matching neither list are ignored.
                    OldInstance oldSearchResult = oldInstances.Find(x => x.InstanceType.Equals(fileName));
                    if (oldSearchResult != null)
                    {
                        if (specificFolder.Equals(pathLightSeq100))
                        {
                            oldSearchResult.seq100Mb = true;
                            oldSearchResult.seq100MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathLightSeq500))
                        {
                            oldSearchResult.seq500Mb = true;
                            oldSearchResult.seq500MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathLightSeq1000))
                        {
                            oldSearchResult.seq1000Mb = true;
                            oldSearchResult.seq1000MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathLightParr100))
                        {
                            oldSearchResult.parr100Mb = true;
                            oldSearchResult.parr100MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathLightParr500))
                        {
                            oldSearchResult.parr500Mb = true;
                            oldSearchResult.parr500MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathLightParr1000))
                        {
                            oldSearchResult.parr1000Mb = true;
                            oldSearchResult.parr1000MbPath = filePath;
                        }
                        else if (specificFolder.Equals(pathHeavy))
                        {
                            oldSearchResult.heavyweight = true;
                            oldSearchResult.heavyPath = filePath;
                        }
                    }
                }
            }
        }

        /* returns instance information based on instance type*/
        public InstanceDetails returnInstanceInfo(string instancetype)
        {

            // SingleOrDefault throws InvalidOperationException when a list holds the same type
            // twice; both lists are queried before the choice is made.
            InstanceDetails newinst = newInstances.SingleOrDefault(instance => instance.InstanceType == instancetype);
            InstanceDetails oldinst = oldInstances.SingleOrDefault(instance => instance.InstanceType == instancetype);

            // The current list wins; when neither list knows the type the result is null.
            if (newinst != null)
                return newinst;
            else
                return oldinst;
        }

        /* returns running and shutdown instance details for DOCLite Instances Page */
        public override AllInstances AllInstanceInfo()
        {

            AllInstances instances = new AllInstances();

            // Each call builds a new client for us-west-2, so only instances in that region are
            // listed.
            AmazonEC2Client ec2client = new AmazonEC2Client(Utility.getCredentials(), RegionEndpoint.USWest2);
            var response = ec2client.DescribeInstances();

            List<Reservation> reservations = response.Reservations;

            for (int i = 0; i < reservations.Count; i++)
            {
                // Only the first instance of each reservation is listed; launches from this
                // application request one instance each.
                Reservation reservation = reservations.ElementAt(i);

                /* only handling one instance per request, ignoring instances created other way around */
                var instance = reservation.Instances.ElementAt(0);

                // Only a state name matching "Running" counts as active; every other state, such
                // as stopped or pending, goes to the inactive list.
                if (instance.State.Name.Equals("Running"))
                    instances.activeInstances.Add(instance);
                else
                    instances.inActiveInstances.Add(instance);

            }
            return instances ;
        }

    }
}
