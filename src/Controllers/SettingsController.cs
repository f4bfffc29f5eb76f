/*
 * Shows and edits the FTP server, FTP login and access-key settings kept in the appSettings of the
 * site's Web.config. Index reads the five values into a SettingInfo for display; Update writes
 * trimmed replacements back to the file and then reads them again from the same configuration
 * object, so the page shows what was stored.
 */
using System.Web.Mvc;
using System.Configuration;
using System.Web.Configuration;
using DoCLite.Models;

namespace DoCLite.Controllers
{
    public class SettingsController : Controller
    {
        /// <summary>
        /// Filled only by Index; Update builds its own instance.
        /// </summary>
        SettingInfo settingInfo = new SettingInfo();


        public ActionResult Index()
        {
            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
            {
                /* Load Web.config file and get all credential settings for display */
                Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("~/Web.config");
                // Each key must exist in appSettings, or the indexer returns null and reading
                // Value throws.
                settingInfo.ftpServer = rootWebConfig.AppSettings.Settings["FTPServer"].Value;
                settingInfo.ftpUsername = rootWebConfig.AppSettings.Settings["FtpUser"].Value;
                settingInfo.ftpPassword = rootWebConfig.AppSettings.Settings["FtpPassword"].Value;
                settingInfo.accessKey = rootWebConfig.AppSettings.Settings["AccessKey"].Value;
                settingInfo.secretKey = rootWebConfig.AppSettings.Settings["SecretKey"].Value;

                return View(settingInfo);
            }
        }

        /* Changes will happen in Web.config file and applied instantly. */
        [HttpPost]
        public ActionResult Update(string accesKey, string secretKey, string ftpserver, string ftpusername, string ftppassword)
        {

            if (Request.Cookies["DoCLite"] == null || Session["DoCLite"] == null || Request.Cookies["DoCLite"].Value != Session["DoCLite"].ToString())
                return RedirectToAction("Index", "Login");
            else
            {
                Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration("~");
                // All five form fields must be posted, since calling Trim on a null value throws.
                rootWebConfig.AppSettings.Settings["FTPServer"].Value = ftpserver.Trim();
                rootWebConfig.AppSettings.Settings["FtpUser"].Value = ftpusername.Trim();
                rootWebConfig.AppSettings.Settings["FtpPassword"].Value = ftppassword.Trim();
                rootWebConfig.AppSettings.Settings["AccessKey"].Value = accesKey.Trim();
                rootWebConfig.AppSettings.Settings["SecretKey"].Value = secretKey.Trim();
                // Minimal mode writes only the properties whose values differ from inherited ones.
                rootWebConfig.Save(ConfigurationSaveMode.Minimal);


                // Values are read back after saving, so the rendered form reflects what the
                // configuration object now holds.
                SettingInfo settingInfo = new SettingInfo();
                settingInfo.ftpServer = rootWebConfig.AppSettings.Settings["FTPServer"].Value;
                settingInfo.ftpUsername = rootWebConfig.AppSettings.Settings["FtpUser"].Value;
                settingInfo.ftpPassword = rootWebConfig.AppSettings.Settings["FtpPassword"].Value;
                settingInfo.accessKey = rootWebConfig.AppSettings.Settings["AccessKey"].Value;
                settingInfo.secretKey = rootWebConfig.AppSettings.Settings["SecretKey"].Value;

                return View("Index", settingInfo);
            }
        }
    }
}
