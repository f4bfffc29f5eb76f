/*
 * Holds the security group, key name, AWS keys and FTP login as plain public strings, with no
 * logic.
 */
using System.Web;

namespace DoCLite.Models
{
    public class SettingInfo
    {
        public string securitygroup;
        public string keyName;

        public string accessKey;
        public string secretKey;
        public string ftpServer;
        public string ftpUsername;
        public string ftpPassword;


    }
}
