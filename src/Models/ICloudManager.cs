namespace DoCLite.Models
{
    /// <summary>
    /// Each method takes a batch of instance IDs and acts on all of them in one call.
    /// </summary>
    public abstract class ICloudManager
    {
        /*  abstract method for stopping cloud instances */
        public abstract void Stop(string[] InstanceId);

        /* abstract method for terminating cloud instances */
        public abstract void Terminate(string[] InstanceId);

        /* abstract method for restarting cloud instances */
        public abstract void Restart(string[] InstanceId);
    }
}
