/*
 * Drives the Launch and Instances pages and checks the outcome through a separate EC2 client
 * pointed at the local endpoint the fixture started. Launch snapshots every instance id, posts the
 * launch form and returns only the ids that appeared. This isolates one test's instances on a
 * shared endpoint where instances from earlier tests remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Amazon.EC2;
using Amazon.EC2.Model;
using Xunit;

namespace DoCLite.Tests
{
    [Collection("Site")]
    public class InstancesTests
    {
        readonly SiteFixture site;
        readonly AmazonEC2Client ec2;

        public InstancesTests(SiteFixture site)
        {
            this.site = site;
            // Makes collection properties of SDK responses, such as Reservations, start as empty
            // lists instead of null, which the SelectMany below relies on.
            Amazon.AWSConfigs.InitializeCollections = true;
            ec2 = site.Ec2();
        }

        List<Instance> AllInstances()
        {
            // Includes instances in every state, stopped and terminated ones among them.
            return ec2.DescribeInstances(new DescribeInstancesRequest()).Reservations.SelectMany(r => r.Instances).ToList();
        }

        /* Launches the types through the Launch page and returns the instances that moto gained */
        List<Instance> Launch(SiteClient client, string cpu, params string[] types)
        {
            var before = AllInstances().Select(i => i.InstanceId).ToList();
            // The posted userData text is the word ignored, yet the script found on each instance
            // below starts with the bash line, so the submitted text is not what reaches the
            // instance.
            var fields = new List<string> { "Memory", "500", "Cpu", cpu, "userData", "ignored" };
            foreach (string type in types)
                fields.AddRange(new[] { "InstanceId", type });
            Assert.Equal("/Instances", client.Post("/Launch/RunBenchMarks", fields.ToArray()).Location);
            return AllInstances().Where(i => !before.Contains(i.InstanceId)).ToList();
        }

        [Fact]
        public void LaunchPageOffersTypesMemoryCoresAndScript()
        {
            var page = SiteClient.LoggedIn(site).Get("/Launch").Body;
            Assert.Contains("action=\"/Launch/RunBenchMarks\"", page);
            Assert.Contains("name=\"InstanceId\" value=\"m4.large\"", page);
            Assert.Contains("name=\"InstanceId\" value=\"m1.small\"", page);
            Assert.Contains("name=\"Memory\" value=\"100\" checked", page);
            Assert.Contains("name=\"Memory\" value=\"500\"  />", page);
            Assert.Contains("name=\"Cpu\" value=\"All\" checked", page);
            Assert.Contains("name=\"Cpu\" value=\"One\"  />", page);
            Assert.Matches("<textarea name=\"userData\"[^>]*>#!/bin/bash -e \nexec ", page);
        }

        [Fact]
        public void RunBenchMarksStartsOneInstancePerTypeWithItsImageAndScript()
        {
            var client = SiteClient.LoggedIn(site);
            // With Cpu All, the last script argument is the core range from 0 to cores minus one:
            // '0-1' for two-core m4.large and '0-0' for one-core m1.small. The 500 is the posted
            // Memory.
            var launched = Launch(client, "All", "m4.large", "m1.small");
            Assert.Equal(2, launched.Count);
            var expected = new Dictionary<string, string[]>
            {
                { "m4.large", new[] { "ami-12c6146b", "'m4.large' '500' '0-1'" } },
                { "m1.small", new[] { "ami-0b8f2e5a", "'m1.small' '500' '0-0'" } },
            };
            foreach (var instance in launched)
            {
                string[] want = expected[instance.InstanceType.Value];
                Assert.Equal(want[0], instance.ImageId);
                Assert.Equal("doclite", instance.KeyName);
                Assert.Equal("default", instance.SecurityGroups.Single().GroupName);
                var attribute = ec2.DescribeInstanceAttribute(new DescribeInstanceAttributeRequest(instance.InstanceId, InstanceAttributeName.UserData));
                // EC2 returns user data base64 encoded, so it is decoded as UTF-8 before the text
                // is compared.
                string script = Encoding.UTF8.GetString(Convert.FromBase64String(attribute.InstanceAttribute.UserData));
                Assert.StartsWith("#!/bin/bash -e \n", script);
                Assert.Contains("python /./RunBenchmark.py " + want[1] + " ftp://localhost:", script);
            }
            var page = client.Get("/Instances").Body;
            Assert.All(launched, instance => Assert.Contains(instance.InstanceId, page));
        }

        [Fact]
        public void InstancesPageListsRunningAndOtherInstancesApart()
        {
            var client = SiteClient.LoggedIn(site);
            // The first t2.micro is stopped before a second one is launched, leaving a stopped and
            // a running instance of the same type to tell apart.
            var id = Launch(client, "One", "t2.micro").Single().InstanceId;
            ec2.StopInstances(new StopInstancesRequest(new List<string> { id }));
            var running = Launch(client, "One", "t2.micro").Single().InstanceId;
            var page = client.Get("/Instances").Body;
            Assert.Contains("action=\"/Instances/InstanceRequest\"", page);
            foreach (string button in new[] { "stop", "restart", "terminate" })
                Assert.Contains("name=\"" + button + "\"", page);
            // Everything before the Not running heading is the running section. Only that section
            // must carry the InstanceId input, and the cells after the first give id, type and
            // state.
            string[] parts = page.Split(new[] { "<h2>Not running</h2>" }, StringSplitOptions.None);
            Assert.Contains("name=\"InstanceId\" value=\"" + running + "\"", parts[0]);
            Assert.Equal(new[] { running, "t2.micro", "running" }, SiteClient.Row(parts[0], running).Skip(1).Take(3));
            Assert.Equal(new[] { id, "t2.micro", "stopped" }, SiteClient.Row(parts[1], id).Skip(1).Take(3));
        }

        [Fact]
        public void StopRestartAndTerminateChangeTheCheckedInstance()
        {
            var client = SiteClient.LoggedIn(site);
            var id = Launch(client, "One", "c4.large").Single().InstanceId;
            // Order matters: restart follows stop, and terminate comes last. After each button,
            // the state in cell 3 of the instance's row must match.
            var steps = new[] { new[] { "stop", "stopped" }, new[] { "restart", "running" }, new[] { "terminate", "terminated" } };
            foreach (var step in steps)
            {
                Assert.Equal("/Instances", client.Post("/Instances/InstanceRequest", "InstanceId", id, step[0], "x").Location);
                Assert.Equal(step[1], SiteClient.Row(client.Get("/Instances").Body, id)[3]);
            }
        }
    }
}
