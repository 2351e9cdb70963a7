/*
 * Declares the WCF contracts: text echo and image download by address, plus a policy document
 * served over plain HTTP GET.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

namespace SelfHostedTcpAndSilverlight
{
    [ServiceContract]
    public interface IImageBytesByUrl
    {
        [OperationContract]
        string Echo(string text);

        [OperationContract]
        byte[] GetImageBytes(string Url);

        [OperationContract]
        IEnumerable<byte[]> GetImagesBytes(IEnumerable<string> Urls);
    }

    /// <summary>
    /// Interface for getting Silverlight Policy file
    /// </summary>
    [ServiceContract]
    public interface ITcpPolicyRetriever
    {
        /// <summary>
        /// Maps this operation to GET /clientaccesspolicy.xml under the HTTP base address.
        /// </summary>
        [System.ServiceModel.Web.WebGet(UriTemplate = "/clientaccesspolicy.xml")]
        [OperationContract]
        Stream GetSilverlightPolicy();
    }
}
