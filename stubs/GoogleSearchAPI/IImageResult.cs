// Stand-in for the image search library (Google.API.Search), which no registry serves and whose
// search service no longer answers: the images that GimageSearchClient finds in its catalogue.
namespace Google.API.Search
{
    /// <summary>
    /// One image found by a search: the full image at Url, its thumbnail at TbImage.Url.
    /// </summary>
    public interface IImageResult
    {
        string Url { get; }

        Thumbnail TbImage { get; }
    }

    public class Thumbnail
    {
        public string Url { get; internal set; }
    }

    public class ImageResult : IImageResult
    {
        public ImageResult(string url, string thumbnailUrl)
        {
            Url = url;
            TbImage = new Thumbnail { Url = thumbnailUrl };
        }

        public string Url { get; private set; }

        public Thumbnail TbImage { get; private set; }
    }
}
