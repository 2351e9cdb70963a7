using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows;
using System.ServiceModel;

namespace SelfHostedTcpAndSilverlight
{
    public class ImageBytesByUrl:IImageBytesByUrl,ITcpPolicyRetriever
    {
        public string Echo(string text)
        {
            return text + "****";
        }

        /// <summary>
        /// Call back on Socket policy request via HTTP GET
        /// </summary>
        /// <returns></returns>
        public Stream GetSilverlightPolicy()
        {
            string policy = 
@"<?xml version=""1.0"" encoding=""utf-8""?>
<access-policy>
    <cross-domain-access>
        <policy>
            <allow-from http-request-headers=""*"">
                <domain uri=""*""/>
            </allow-from>
            <grant-to>
                <socket-resource port=""4504"" protocol=""tcp"" />
            </grant-to>
        </policy>
    </cross-domain-access>
</access-policy>";
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/xml";
            return new MemoryStream(UTF8Encoding.UTF8.GetBytes(policy));
        }

        public byte[] GetImageBytes(string Url)
        {
            try
            {
                Uri address = new Uri(Url);
                if (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps)
                {
                    throw new ArgumentException("Only http and https addresses are supported.", "Url");
                }
                WebClient client = new WebClient();
                byte[] Result = client.DownloadData(address);
                return Result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<byte[]> GetImagesBytes(IEnumerable<string> Urls)
        {
            List<byte[]> tmpResult = new List<byte[]>();

            foreach (string url in Urls)
            {
                tmpResult.Add(this.GetImageBytes(url));
            }

            return tmpResult;
        }
    }
}
