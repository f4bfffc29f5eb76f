/*
 * Builds the data for launching a benchmark instance. The constructor reads the Memory, Cpu and
 * FTP settings from Web.config, writes a bash user-data script that downloads and runs the
 * benchmark script from the FTP server, and fills two option lists with the configured choice
 * selected. getInstance fetches an instance type's details and rewrites its Memory and vCPU fields
 * in place.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace DoCLite.Models
{
    public class LaunchInfo
    {
        public AmazonEC2Monitor instanceInfo;
        public List<SelectListItem> lstMemory = new List<SelectListItem>();
        public List<SelectListItem> lstCpu = new List<SelectListItem>();
        public string memory;
        public string cpu;
        public string userData;
        public LaunchInfo()
        {
            instanceInfo = new AmazonEC2Monitor();
            // create lists of the benchmark simulation type and number of processors to benchmark 
            memory = WebConfigurationManager.AppSettings["Memory"];
            cpu = WebConfigurationManager.AppSettings["Cpu"];
            userData = WebConfigurationManager.AppSettings["UserData"];

            // Each setting is read through .Value, so a missing FTPServer, FtpUser or FtpPassword
            // key throws NullReferenceException.
            System.Configuration.Configuration rootWebConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~/Web.config");
            string ftpServer = rootWebConfig.AppSettings.Settings["FTPServer"].Value;
            string ftpUsername = rootWebConfig.AppSettings.Settings["FtpUser"].Value;
            string ftpPassword = rootWebConfig.AppSettings.Settings["FtpPassword"].Value;

            // Paths for running the script from the FTP server
            string ftpFullAddress = "ftp://" + ftpUsername + ":" + ftpPassword + "@" + ftpServer;
            // bash -e stops at the first failing command, and the exec line sends all later output
            // to /var/log/user-data.log, to syslog through logger, and to the console.
            userData = "#!/bin/bash -e \r\n";
            userData += "exec > >(tee /var/log/user-data.log|logger -t user-data -s 2>/dev/console) 2>&1 \r\n";
            // The FTP login is placed in the URL for wget, and -o sends wget's log to /dev/null
            // rather than naming the saved file. The script is then run as /RunBenchmark.py, which
            // is found only if wget saved it in the root directory.
            userData += "sudo wget " + ftpFullAddress + "/Scripts/RunBenchmark.py -o /dev/null \r\n";
            userData += "python /./RunBenchmark.py VM Memory CPU ftp://" + ftpServer + " '" + ftpUsername + ":" + ftpPassword + "' \r\n";
            // The script runs under bash on Linux, so the CRLFs added above become plain LFs.
            userData = userData.Replace("\r\n", "\n");
            // radio buttons
            SelectListItem item100Mb = new SelectListItem();
            SelectListItem item500Mb = new SelectListItem();
            SelectListItem item1000Mb = new SelectListItem();
            item100Mb.Text = "100 Mb";
            item100Mb.Value = "100";
            item500Mb.Text = "500 Mb";
            item500Mb.Value = "500";
            item1000Mb.Text = "1000 Mb";
            item1000Mb.Value = "1000";
            // Only the exact strings "100", "500" or "1000" select an item; any other value leaves
            // none selected, and a missing setting makes Equals throw.
            if (memory.Equals("100")) { item100Mb.Selected = true; }
            else if (memory.Equals("500")) { item500Mb.Selected = true; }
            else if (memory.Equals("1000")) { item1000Mb.Selected = true; }
            lstMemory.Add(item100Mb);
            lstMemory.Add(item500Mb);
            lstMemory.Add(item1000Mb);

            SelectListItem itemOneCore = new SelectListItem();
            SelectListItem itemAllCores = new SelectListItem();
            itemOneCore.Text = "One Core";
            itemOneCore.Value = "One";
            itemAllCores.Text = "All Cores";
            itemAllCores.Value = "All";
            if (cpu.Equals("One")) { itemOneCore.Selected = true; }
            else if (cpu.Equals("All")) { itemAllCores.Selected = true; }
            lstCpu.Add(itemOneCore);
            lstCpu.Add(itemAllCores);


        }

        public InstanceDetails getInstance(string type)
        {
            InstanceDetails instance = instanceInfo.returnInstanceInfo(type);


            // Memory "15" becomes "14306" through GiBtoMb.
            instance.Memory = Utility.GiBtoMb(instance.Memory);
            //we want the processors to be labeled 0 - (n-1) 
            int cores = int.Parse(instance.vCPU);
            // vCPU "4" gives lastCore 3 and the string "0-3"; a non-integer vCPU throws
            // FormatException.
            int lastCore = cores - 1;
            instance.vCPU = "0-" + lastCore.ToString();
            return instance;
        }
    }
}
