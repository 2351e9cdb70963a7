/*
 * Implements both contracts in one class. The policy operation returns a fixed XML document. Image
 * downloads accept only http or https, reject hosts that resolve to this machine or a private
 * network unless configured as allowed, and then fetch the bytes with WebClient.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Configuration;
using System.Windows;
using System.ServiceModel;

namespace SelfHostedTcpAndSilverlight
{
    public class ImageBytesByUrl:IImageBytesByUrl,ITcpPolicyRetriever
    {
        /// <summary>
        /// Host names that may be fetched although they resolve to this machine or the local network (setting LocalImageHosts).
        /// </summary>
        private static readonly string[] LocalImageHosts = (ConfigurationManager.AppSettings["LocalImageHosts"] ?? "")
            .Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

        public string Echo(string text)
        {
            // Appends four asterisks, so "hi" returns "hi****" and a null text returns "****".
            return text + "****";
        }

        /// <summary>
        /// Call back on Socket policy request via HTTP GET
        /// </summary>
        /// <returns></returns>
        public Stream GetSilverlightPolicy()
        {
            // The granted socket port 4504 matches the net.tcp endpoint opened in Program, and any
            // origin domain and request headers are allowed.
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
                // Hosts listed in LocalImageHosts skip this check, compared case-insensitively.
                // Every resolved address is tested, so one private address among public ones
                // rejects the request.
                if (!LocalImageHosts.Contains(address.Host, StringComparer.OrdinalIgnoreCase) &&
                    Dns.GetHostAddresses(address.DnsSafeHost).Any(IsLocalAddress))
                {
                    throw new ArgumentException("Addresses of this machine and of the local network are not supported.", "Url");
                }
                using (WebClient client = new WebClient())
                {
                    return client.DownloadData(address);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static bool IsLocalAddress(IPAddress ip)
        {
            if (ip.IsIPv4MappedToIPv6)
            {
                ip = ip.MapToIPv4();
            }
            byte[] b = ip.GetAddressBytes();
            if (ip.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // (b[0] & 0xfe) == 0xfc matches fc00::/7, so both fc and fd unique-local prefixes
                // are rejected, as are loopback, link-local, site-local and the unspecified
                // address.
                return IPAddress.IsLoopback(ip) || ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || (b[0] & 0xfe) == 0xfc || ip.Equals(IPAddress.IPv6Any);
            }
            // The checks go byte by byte: 172 with (b[1] & 0xf0) == 16 matches second bytes 16
            // through 31, and 100 with (b[1] & 0xc0) == 64 matches 64 through 127.
            return b[0] == 0 || b[0] == 10 || b[0] == 127 || (b[0] == 169 && b[1] == 254) || (b[0] == 172 && (b[1] & 0xf0) == 16) ||
                (b[0] == 192 && b[1] == 168) || (b[0] == 100 && (b[1] & 0xc0) == 64);
        }

        public IEnumerable<byte[]> GetImagesBytes(IEnumerable<string> Urls)
        {
            List<byte[]> tmpResult = new List<byte[]>();

            foreach (string url in Urls)
            {
                // Downloads run one after another, and the first failing address throws and
                // discards the results already collected.
                tmpResult.Add(this.GetImageBytes(url));
            }

            return tmpResult;
        }
    }
}
