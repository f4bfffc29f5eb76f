/*
 * Sends stop, terminate and start requests for a batch of EC2 instance IDs through one client
 * bound to the us-west-2 region.
 */
using System.Linq;
using System.Web;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon;

namespace DoCLite.Models
{
    public class AmazonEC2Manager : ICloudManager
    {

        /// <summary>
        /// Created with the manager, so each controller instance that builds a manager gets its own
        /// client.
        /// </summary>
        AmazonEC2Client ec2Client = new AmazonEC2Client(Utility.getCredentials(), RegionEndpoint.USWest2);

        /* Stop method for aws ec2 instances*/
        public override void Stop(string[] InstanceId)
        {
            var stopRequest = new StopInstancesRequest
            {
                InstanceIds = InstanceId.ToList()
            };
            ec2Client.StopInstances(stopRequest);
        }

        /* Terminate method for aws ec2 instances*/
        public override void Terminate(string[] InstanceId)
        {
            var terminateRequest = new TerminateInstancesRequest
            {
                InstanceIds = InstanceId.ToList()
            };
            ec2Client.TerminateInstances(terminateRequest);
        }

        /* Restart method for aws ec2 instances*/
        public override void Restart(string[] InstanceId)
        {
            // Restart sends a start request, which acts on stopped instances.
            var startRequest = new StartInstancesRequest(InstanceId.ToList());
            ec2Client.StartInstances(startRequest);
        }
    }
}
