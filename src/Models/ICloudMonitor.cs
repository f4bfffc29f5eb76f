/*
 * Abstract base for monitors that split cloud instances into active and inactive.
 */
using System.Web;

namespace DoCLite.Models
{
    public abstract class ICloudMonitor
    {
        public abstract AllInstances AllInstanceInfo();
    }
}
