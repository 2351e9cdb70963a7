/*
 * Tests the running host end to end through the generated WCF client, which connects over net.tcp
 * to port 4504 on this machine. Parallel runs are disabled because each HostFixture replaces the
 * process-wide console and binds the same service port. ImageBytesByUrlTests share one fixture for
 * the whole class, while HostTests builds and closes its own. Each asynchronous call completes a
 * TaskCompletionSource from its Completed event, and Reply waits on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using GoogleSearchConvBeltUserControl.ServiceReference1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelfHostedTcpAndSilverlight.Tests
{
    public class HostTests
    {
        [Fact]
        public void EnterClosesTheHost()
        {
            // Built directly rather than shared, so closing it leaves the class fixture
            // unaffected.
            HostFixture host = new HostFixture();

            Assert.True(host.Close());
            // After Close, connecting to port 4504 should be refused, which shows nothing is
            // listening there any more.
            Assert.Throws<SocketException>(() => new TcpClient(Environment.MachineName, 4504));
        }
    }

    public class ImageBytesByUrlTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture Host;

        public ImageBytesByUrlTests(HostFixture host)
        {
            Host = host;
        }

        private static ImageBytesByUrlClient NewClient()
        {
            ImageBytesByUrlClient client = new ImageBytesByUrlClient();
            client.Endpoint.Address = new EndpointAddress("net.tcp://" + Environment.MachineName + ":4504/ImageBytesByUrl");
            return client;
        }

        private static T Reply<T>(TaskCompletionSource<T> done)
        {
            // Fails the test if the Completed event has not fired within 30 s. Otherwise it
            // returns the event args, whose Result or Error the tests inspect.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)), "The service did not reply.");
            return done.Task.Result;
        }

        [Fact]
        public void EchoReturnsTheTextWithItsSuffix()
        {
            ImageBytesByUrlClient client = NewClient();
            TaskCompletionSource<EchoCompletedEventArgs> done = new TaskCompletionSource<EchoCompletedEventArgs>();
            client.EchoCompleted += (s, e) => done.SetResult(e);

            client.EchoAsync("ff");

            // The reply is the input followed by four asterisks: "ff" gives "ff****".
            Assert.Equal("ff****", Reply(done).Result);
        }

        [Fact]
        public void GetImageBytesReturnsTheBytesOfAnHttpUrl()
        {
            ImageBytesByUrlClient client = NewClient();
            TaskCompletionSource<GetImageBytesCompletedEventArgs> done = new TaskCompletionSource<GetImageBytesCompletedEventArgs>();
            client.GetImageBytesCompleted += (s, e) => done.SetResult(e);

            client.GetImageBytesAsync(Host.ImagesUrl + "large.png");

            // The service fetches the image from the fixture's listener. The expected bytes come
            // from the path the listener saw.
            Assert.Equal(HostFixture.ImageBytes("/large.png"), Reply(done).Result);
        }

        [Fact]
        public void GetImageBytesRefusesAnotherScheme()
        {
            ImageBytesByUrlClient client = NewClient();
            TaskCompletionSource<GetImageBytesCompletedEventArgs> done = new TaskCompletionSource<GetImageBytesCompletedEventArgs>();
            client.GetImageBytesCompleted += (s, e) => done.SetResult(e);

            client.GetImageBytesAsync("file:///etc/hostname");

            // A refused URL arrives as a FaultException in Error rather than as a Result.
            Assert.IsAssignableFrom<FaultException>(Reply(done).Error);
        }

        [Fact]
        public void GetImageBytesRefusesAnAddressOfThisMachine()
        {
            ImageBytesByUrlClient client = NewClient();
            TaskCompletionSource<GetImageBytesCompletedEventArgs> done = new TaskCompletionSource<GetImageBytesCompletedEventArgs>();
            client.GetImageBytesCompleted += (s, e) => done.SetResult(e);

            // The same file as the passing test, but addressed by 127.0.0.1. The only difference
            // is the host, which is what gets refused.
            client.GetImageBytesAsync(Host.LoopbackImagesUrl + "large.png");

            Assert.IsAssignableFrom<FaultException>(Reply(done).Error);
        }

        [Fact]
        public void GetImagesBytesReturnsTheBytesInTheOrderOfTheUrls()
        {
            ImageBytesByUrlClient client = NewClient();
            TaskCompletionSource<GetImagesBytesCompletedEventArgs> done = new TaskCompletionSource<GetImagesBytesCompletedEventArgs>();
            client.GetImagesBytesCompleted += (s, e) => done.SetResult(e);

            // Requested in reverse name order, so a result that merely sorted or reordered the
            // URLs would fail the index checks below.
            client.GetImagesBytesAsync(new List<string> { Host.ImagesUrl + "b.png", Host.ImagesUrl + "a.png" });

            List<byte[]> result = Reply(done).Result;
            Assert.Equal(2, result.Count);
            Assert.Equal(HostFixture.ImageBytes("/b.png"), result[0]);
            Assert.Equal(HostFixture.ImageBytes("/a.png"), result[1]);
        }

        [Fact]
        public void ClientAccessPolicyGrantsTheServicePort()
        {
            // Fetched from the default HTTP port on this machine. Single throws if the policy
            // holds zero or several socket-resource elements.
            string policy = new WebClient().DownloadString("http://" + Environment.MachineName + "/clientaccesspolicy.xml");

            XElement socketResource = XDocument.Parse(policy).Descendants("socket-resource").Single();
            Assert.Equal("4504", (string)socketResource.Attribute("port"));
            Assert.Equal("tcp", (string)socketResource.Attribute("protocol"));
        }
    }
}
