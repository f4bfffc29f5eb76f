/*
 * Plain data classes for EC2 instance types and instance lists, with values held as public fields
 * and no logic. NewInstance and OldInstance extend the shared details with different extra string
 * columns, and AllInstances keeps SDK Instance objects in two separate lists.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace DoCLite.Models
{
    public class InstanceDetails
    {
        public string InstanceType;
        /// <summary>
        /// vCPU and Memory are strings whose format changes after LaunchInfo.getInstance: a count
        /// such as "4" becomes "0-3", and Memory becomes a rounded-up Mb figure.
        /// </summary>
        public string vCPU;
        public string Memory;
        public string ClockSpeed;
        public string Virtualization;
        public string NetworkPerformance;
        /// <summary>
        /// Each bool is paired with the path field that follows it.
        /// </summary>
        public bool parr100Mb;
        public string parr100MbPath;
        public bool parr500Mb;
        public string parr500MbPath;
        public bool parr1000Mb;
        public string parr1000MbPath;
        public bool seq100Mb;
        public string seq100MbPath;
        public bool seq500Mb;
        public string seq500MbPath;
        public bool seq1000Mb;
        public string seq1000MbPath;
        public bool heavyweight;
        public string heavyPath;

    }
    public class NewInstance : InstanceDetails
    {
        public string Storage;
        public string NetworkingPerformance;
        public string PhysicalProcessor;
        public string IntelAVX;
        public string IntelAVX2;
        public string IntelTurbo;
        public string EbsOpt;
        public string EnhancedNetworking;

    }

    public class OldInstance : InstanceDetails
    {
        public string InstanceFamily;
        public string ProcessorArch;
        public string InstanceStorage;
        public string EBSoptimizedAvailable;
    }
    public class AllInstances
    {
        public List<Amazon.EC2.Model.Instance> activeInstances = new List<Amazon.EC2.Model.Instance>();
        public List<Amazon.EC2.Model.Instance> inActiveInstances = new List<Amazon.EC2.Model.Instance>();

    }
}
