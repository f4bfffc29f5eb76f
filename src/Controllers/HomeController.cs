/*
 * Serves the benchmark overview page and turns the posted ranking form into either an FTP pull of
 * result files or a ranking view. Each action first requires the DoCLite cookie to match the
 * session value set at login. The chosen weights are written into static fields on
 * AmazonEC2Monitor, so they are shared by every request, and the ranking is computed by a
 * lightweight or hybrid benchmark object over the monitor built with this controller.
 */
using DoCLite.BenchmarkController;
using DoCLite.Models;
using System.Web.Mvc;

namespace DoCLite.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Built with each controller instance, so its constructor rereads the instance CSV files
        /// and rescans the result folders on every request.
        /// </summary>
        AmazonEC2Monitor monitor = new AmazonEC2Monitor();

        /* To view information about DOclite and benchmark hardware */
        public ActionResult Index()
        {
            // Redirects to login unless both the cookie and the session entry exist and hold the
            // same identifier.
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
                return View(monitor);
        }

        /* User request for getting benchmark results on aws instances.*/
        [HttpPost]
        public ActionResult UserRequest(string pull, string generate, int memory, int processor,
                                     int computation, int storage, string processing, string benchmarkMem,string Hybrid)
        {
            //check for session validity
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
            {
                /* pulling benchmark results from ftp server */
                if (pull != null)
                {
                    FTP.FtpPullFromServer();
                   
                }
                /* calculating benchmark rankings based on user weights*/
                else
                {
                    bool seq = false;
                    // processing must not be null here; any value other than exactly "Sequential"
                    // selects parallel results.
                    if(processing.Equals("Sequential"))
                        seq  = true;

                    /* user-requests proreferences*/
                    AmazonEC2Monitor.memory =  memory;
                    AmazonEC2Monitor.communication  = processor;
                    AmazonEC2Monitor.computation = computation;
                    AmazonEC2Monitor.storage = storage;
                    AmazonEC2Monitor.sequential = seq;
                    // benchmarkMem must parse as an integer, such as "500", or int.Parse throws a
                    // FormatException.
                    AmazonEC2Monitor.benchMem = int.Parse(benchmarkMem);

                    /* lightweight or hybrid benchmark ranking */
                 
                    if (Hybrid == null)
                    {
                        // A null Hybrid value picks the lightweight ranking; any posted value
                        // picks the hybrid one.
                        AmazonEC2Monitor.hybrid = false;
                        var  bench = new LightWeightBenchmark();
                         return View("PerformanceRank", bench.getRankings(monitor, seq, int.Parse(benchmarkMem), memory, processor, computation, storage));
                    }
                    else
                    {
                        AmazonEC2Monitor.hybrid = true;
                        var bench = new HybridBenchmark();
                        return View("PerformanceRank", bench.getRankings(monitor, seq, int.Parse(benchmarkMem), memory, processor, computation, storage));
                    }
                }
                // Only reached after the FTP pull, since both ranking branches return a view.
                return RedirectToAction("Index", "Home");
            }
        }
    }
}
