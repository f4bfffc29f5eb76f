/*
 * Lists the account's EC2 instances and applies stop, start or terminate requests to the instances
 * ticked on that page, after the same cookie-and-session check used by the other pages.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using Amazon.Runtime;
using DoCLite.Models;
using Amazon.EC2;
using Amazon;
using Amazon.EC2.Model;

namespace DoCLite.Controllers
{
    public class InstancesController : Controller
    {
        AmazonEC2Manager amazonEC2Manager = new AmazonEC2Manager();
        /// <summary>
        /// Its constructor reads the instance CSV files, but this controller only uses it to query
        /// live instances.
        /// </summary>
        AmazonEC2Monitor monitor = new AmazonEC2Monitor();

       
        public ActionResult Index()
        {
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");

            else
                return View(monitor.AllInstanceInfo());
        }

        [HttpPost]
        public RedirectToRouteResult InstanceRequest(string[] InstanceId, string stop,string restart,string terminate)
        {
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
            {
                /* no instance checked */
                if (InstanceId == null)
                    return RedirectToAction("Index", "Instances");

                /* stop instance */
                if (stop != null)
                {
                    // Only one action runs per post: stop wins over restart, restart wins over
                    // terminate, and with no button value nothing is sent.
                    amazonEC2Manager.Stop(InstanceId);
                }

                /* restart instance */
                else if (restart != null)
                {
                    amazonEC2Manager.Restart(InstanceId);
                }

                /*terminate instances */
                else if (terminate != null)
                {
                    amazonEC2Manager.Terminate(InstanceId);
                }

                // Every path, including a post that named no action, returns to the refreshed
                // instance list.
                return RedirectToAction("Index", "Instances");
            }
        }
    }
}
