using Amazon;
using Amazon.EC2;
using Amazon.EC2.Model;
using DoCLite.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Mvc;

namespace DoCLite.Controllers
{
    public class LaunchController : Controller
    {
        /// <summary>
        /// Supplies both the per-type details and the user data template used for each launch.
        /// </summary>
        LaunchInfo launchInfo = new LaunchInfo();

        /* To view benchmarks instances*/
        public ActionResult Index()
        {
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");

            else
                return View(launchInfo);
        }

        /* Creating fresh benchamrk instances and triggering the benchmarking scripts for that instance*/
        [HttpPost, ValidateInput(false)]
        public RedirectToRouteResult RunBenchMarks(string[] InstanceId, string Memory, string Cpu, string userData, string full)
        {
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
            {

                // Settings are reread on every post, so values saved from the settings page apply
                // to the next launch; a missing key throws here.
                Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("~/Web.config");

                /* Aws launch parameters, to avoid repetative reads in this store them as variables */
                string securityGroup = rootWebConfig.AppSettings.Settings["securitygroup"].Value;
                string keyName = rootWebConfig.AppSettings.Settings["keyname"].Value;
                string hvmImage = rootWebConfig.AppSettings.Settings["hvmImage"].Value;
                string pvImage = rootWebConfig.AppSettings.Settings["pvImage"].Value;

                string userDataEncoded = String.Empty;
                // Launches always go to US West 2, the same region the monitor and manager use.
                AmazonEC2Client ec2client = new AmazonEC2Client(Models.Utility.getCredentials(), RegionEndpoint.USWest2);

                /* Launch instance with user defined security group service */
                List<string> securitygroup = new List<string>();
                securitygroup.Add(securityGroup);


                /* Benchmarking each instance sepearately, so create a seperate request for each instance */
                for (int i = 0; InstanceId != null && i < InstanceId.Length; i++)
                {
                    var instance = InstanceId[i];

                    /* Get information on that instance based on its instance type */
                    InstanceDetails vmInstance = launchInfo.getInstance(instance);

                    var launchRequest = new RunInstancesRequest();

                    /* Select the image based on its virtualization type */
                    if (vmInstance.Virtualization.Equals("pv"))
                        launchRequest.ImageId = pvImage;
                    else if (vmInstance.Virtualization.Equals("hvm"))
                        launchRequest.ImageId = hvmImage;


                    /* Pass other instance parameters for launching */
                    launchRequest.InstanceType = instance;
                    // Exactly one instance per request; the instances page reads only the first
                    // instance of each reservation.
                    launchRequest.MinCount = 1;
                    launchRequest.MaxCount = 1;
                    launchRequest.KeyName = keyName;
                    launchRequest.SecurityGroups = securitygroup;
                    // A shutdown from inside the instance removes it rather than leaving it
                    // stopped.
                    launchRequest.InstanceInitiatedShutdownBehavior = ShutdownBehavior.Terminate;

                    /* Pass the user data script as user request. The user data script starts executing when the instance is in operation */
                    string vCPU = "";
                    // "All" passes the type's vCPU count to the script; any other value passes
                    // "0".
                    if (Cpu == "All")
                        vCPU = vmInstance.vCPU;
                    else
                        vCPU = "0";
                    // EC2 takes user data as base64, so the script is encoded before it goes on
                    // the request.
                    userDataEncoded = Models.Utility.EncodeToBase64(string.Format(UserCommand(instance, Memory, vCPU, launchInfo.userData)));
                    launchRequest.UserData = userDataEncoded;
                   

                    // A failure is logged and rethrown, so instances launched in earlier
                    // iterations stay running and later ones are not attempted.
                    try
                    {
                        ec2client.RunInstances(launchRequest);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                        throw;
                    }
                }
                return RedirectToAction("Index", "Instances");
            }

        }

        /* this method helps in buiding and preparing the user data script, that is passed as a user request to start benchamrks */
        private static string UserCommand(string instance, string memory, string cpu, string userData)
        {
            /* FTP server details */
            Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("~/Web.config");

            string ftpServer = rootWebConfig.AppSettings.Settings["FTPServer"].Value;
            string ftpUsername = rootWebConfig.AppSettings.Settings["FtpUser"].Value;
            string ftpPassword = rootWebConfig.AppSettings.Settings["FtpPassword"].Value;

           
            /* First user data script root always begins with this header in adtion gets the bench mark script from ftp and launches the script execution */
            string ftpRootPath = "ftp://" + ftpUsername + ":" + ftpPassword + "@" + ftpServer;
         
            string userCommand="";

            // The shebang must be the first line for the script to run at boot; -e stops it at the
            // first failing command.
            userCommand = "#!/bin/bash -e \n";
            // Sends all later output to a log file, syslog and the console, for tracing the boot
            // run.
            userCommand += "exec > >(tee /var/log/user-data.log|logger -t user-data -s 2>/dev/console) 2>&1 \n";
            // Lowercase -o sends wget's own log to /dev/null; the downloaded script is saved in
            // the working directory.
            userCommand += "sudo wget " + ftpRootPath + "/Scripts/RunBenchmark.py -o /dev/null \n";

            /* Script takes 5 command line arguments to login to ftp location and personalise the result files based on instance type and instance cpu and memory*/
            userCommand += "python /./RunBenchmark.py " + QuoteArgument(instance) + " " + QuoteArgument(memory) + " " + QuoteArgument(cpu) + " ftp://" + ftpServer + " '" + ftpUsername + ":" + ftpPassword + "' \n";
            
            return userCommand;

        }

        /* Wraps a value in single quotes so the shell passes it as one literal argument */
        private static string QuoteArgument(string value)
        {
            // Null or empty becomes an explicit empty argument, so the arguments after it keep
            // their positions.
            if (string.IsNullOrEmpty(value))
                return "''";
            // Each embedded quote closes, escapes and reopens the quoting: it's becomes 'it'\''s'.
            return "'" + value.Replace("'", "'\\''") + "'";
        }
    }
}
