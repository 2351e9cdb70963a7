// Stand-in for the image search library (Google.API.Search), which no registry serves and whose
// search service no longer answers: it searches a small catalogue read over HTTP instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Google.API.Search
{
    /// <summary>
    /// Each line of the catalogue holds an image's words, its address and its thumbnail's address,
    /// separated by tabs; the addresses are taken relative to the catalogue's own.
    /// </summary>
    public class GimageSearchClient
    {
        /// <summary>
        /// The address of the catalogue (stubs/catalogue served on this port).
        /// </summary>
        public static Uri CatalogueUrl = new Uri("http://localhost:8000/catalogue.txt");

        /// <summary>
        /// Reads the catalogue and keeps, in its order, at most resultCount entries that hold every
        /// word of the keyword.
        /// </summary>
        public IAsyncResult BeginSearch(string keyword, int resultCount, AsyncCallback callback, object state)
        {
            TaskCompletionSource<IList<IImageResult>> search = new TaskCompletionSource<IList<IImageResult>>(state);
            WebRequest request = WebRequest.Create(CatalogueUrl);
            request.BeginGetResponse(ar =>
            {
                try
                {
                    using (StreamReader reader = new StreamReader(request.EndGetResponse(ar).GetResponseStream()))
                    {
                        search.SetResult(Search(reader.ReadToEnd(), keyword, resultCount));
                    }
                }
                catch (Exception ex)
                {
                    search.SetException(ex);
                }
                if (callback != null)
                {
                    callback(search.Task);
                }
            }, null);
            return search.Task;
        }

        public IList<IImageResult> EndSearch(IAsyncResult result)
        {
            return ((Task<IList<IImageResult>>)result).Result;
        }

        private static IList<IImageResult> Search(string catalogue, string keyword, int resultCount)
        {
            string[] searchWords = Words(keyword);
            return catalogue.Split('\n')
                .Select(line => line.Trim().Split('\t'))
                .Where(fields => fields.Length == 3 && searchWords.All(Words(fields[0]).Contains))
                .Take(resultCount)
                .Select(fields => (IImageResult)new ImageResult(new Uri(CatalogueUrl, fields[1]).AbsoluteUri, new Uri(CatalogueUrl, fields[2]).AbsoluteUri))
                .ToList();
        }

        private static string[] Words(string text)
        {
            return text.ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
