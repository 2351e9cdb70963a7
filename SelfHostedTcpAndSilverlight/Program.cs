/*
 * Self-hosts the image service on an HTTP base address at port 80 and a net.tcp address at port
 * 4504 of this machine, runs until ENTER is pressed, then closes the host.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace SelfHostedTcpAndSilverlight
{
    class Program
    {
        static void Main(string[] args)
        {
            string BaseUrl = "http://"+Environment.MachineName+":80";
            string TcpUrl = "net.tcp://" + Environment.MachineName + ":4504/ImageBytesByUrl";

            ServiceHost sh = new ServiceHost(typeof(ImageBytesByUrl), new Uri(BaseUrl), new Uri(TcpUrl));

            //Metadata behavior, which add WSDL file to host (Silverlight service reference needs it while generating proxy class)
            ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
            sh.Description.Behaviors.Add(smb);

            // The empty relative addresses attach each endpoint to the base address of its scheme,
            // so the TCP contract lives at the net.tcp address and the policy lives at the HTTP
            // root.
            sh.AddServiceEndpoint(typeof(IImageBytesByUrl), new NetTcpBinding(SecurityMode.None), "").Binding.ReceiveTimeout = TimeSpan.FromSeconds(60);
            sh.AddServiceEndpoint(typeof(ITcpPolicyRetriever), new WebHttpBinding(), "").Behaviors.Add(new WebHttpBehavior());

            sh.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexHttpBinding(), "mex");

            sh.Open();

            Console.WriteLine("ImageBytesByUrl - Host opened");

            Console.Write("Press ENTER to close");
            Console.ReadLine();

            sh.Close();
        }
    }
}
