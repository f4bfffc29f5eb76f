/*
 * Static helpers for base64 text encoding, memory unit conversion and loading AWS keys from
 * Web.config.
 */
using Amazon;
using Amazon.Runtime;
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.Configuration;

namespace DoCLite.Models
{
    public class Utility
    {
        
        public static string EncodeToBase64(string str)
        {
            // Encodes the string as UTF-8 bytes, so "abc" gives "YWJj".
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            string base64 = Convert.ToBase64String(bytes);
            return base64;
        }
        /// <summary>
        /// Treats the input as 10^9-byte units and divides by 1024*1024, rounding up: "1" gives
        /// 1,000,000,000 / 1,048,576 = 953.67, returned as "954".
        /// </summary>
        public static string GiBtoMb(string val)
        {
            Decimal gigabytes = Decimal.Parse(val);
            Decimal multiplier = new Decimal(1000);
            Decimal bytes = (gigabytes * multiplier * multiplier * multiplier);
            Decimal binaryMultiplier = new Decimal(1024);
            Decimal mebibytes = bytes / (binaryMultiplier*binaryMultiplier);
            return (int.Parse(Math.Ceiling(mebibytes).ToString())).ToString();
        }
        public static AWSCredentials getCredentials()
        {
            System.Configuration.Configuration rootWebConfig =
        System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~/Web.config");
            // A missing AccessKey or SecretKey entry throws NullReferenceException at .Value;
            // Web.config is reopened on every call.
            string accessKey = rootWebConfig.AppSettings.Settings["AccessKey"].Value;
            string secretKey = rootWebConfig.AppSettings.Settings["SecretKey"].Value;
            AWSCredentials credentials = new BasicAWSCredentials(accessKey, secretKey);
            return credentials;

        }
    }
}
