/*
 * Wraps one image search result for binding, holding its thumbnail bitmap, an optional
 * high-resolution bitmap, and clicked and marked flags. Every setter raises PropertyChanged with
 * its property's name so bound views refresh. The three-argument constructor takes a bitmap
 * already decoded from service bytes, while the two-argument one leaves ImageSrc null.
 * PrepareHighResImage fetches the full image through the image-bytes service and fills
 * ImageSrcHighRes when the reply arrives. ViewModel's ClickableImage setter clears
 * IsClickableImage on the previously chosen item before setting it here.
 */
using System.ComponentModel;
using Google.API.Search;
using System.Windows.Media.Imaging;
using GoogleSearchConvBeltUserControl.ServiceReference1;
using System.IO;
using System.ServiceModel;

namespace GoogleSearchConvBeltUserControl
{
    public class MyImageRes:INotifyPropertyChanged
    {
        private BitmapImage _ImageSrc;
         private BitmapImage _ImageSrcHighRes;

         private bool _IsClickableImage = false;

         private bool _IsMarked;
         public MyImageRes(ViewModel vm, IImageResult ir)
        {
            VM = vm;
            ImageRes = ir;
        }

         public MyImageRes(ViewModel vm, IImageResult ir,BitmapImage bi)
         {
             VM = vm;
             ImageRes = ir;
             ImageSrc = bi;
         }


        public IImageResult ImageRes { get; set; }

        public ViewModel VM { get; set; }

        public BitmapImage ImageSrc
        {
            set
            {
                _ImageSrc = value;
                OnPropertyChanged("ImageSrc");
            }
            get
            {
                return _ImageSrc;
            }
        }
        
        public BitmapImage ImageSrcHighRes
        {
            set
            {
                _ImageSrcHighRes = value;
                OnPropertyChanged("ImageSrcHighRes");
            }
            get
            {
                return _ImageSrcHighRes;
            }
        }


        public bool IsClickableImage
        {
            set
            {
                _IsClickableImage = value;
                OnPropertyChanged("IsClickableImage");

            }
            get
            {
                return _IsClickableImage;
            }
        }
    
        public void MarkUnmark()
        {

            // Goes through the IsMarked setter so the toggle also raises PropertyChanged.
            this.IsMarked = !this.IsMarked; 
        }
        public bool IsMarked
        {
            set
            {
                _IsMarked = value;
                OnPropertyChanged("IsMarked");
            }
            get
            {
                return _IsMarked;
            }
        }



        public void PrepareHighResImage()
        {
             // Each call creates its own client, which its completion handler then closes or
             // aborts.
             ImageBytesByUrlClient serviceClient = new ImageBytesByUrlClient();

            // OnGetImageBytesCompleted drops the reply when no handler is attached, so this must
            // be subscribed before GetImageBytesAsync starts.
            serviceClient.GetImageBytesCompleted += (s, e) =>
            {
                // A failed or cancelled call leaves ImageSrcHighRes as it is.
                if (e.Error != null || e.Cancelled)
                {
                    serviceClient.Abort();
                    return;
                }
                ((ICommunicationObject)serviceClient).BeginClose(null, null);
                // e.Result is read only after the error check because its getter rethrows a stored
                // error.
                MemoryStream ms = new MemoryStream(e.Result);
                BitmapImage bi = new BitmapImage();
                bi.SetSource(ms); ms.Close();
                this.ImageSrcHighRes = bi;
            };

            // Requests the full image at ImageRes.Url, not the thumbnail URL (TbImage.Url) that
            // ViewModel sends for the belt.
            serviceClient.GetImageBytesAsync(ImageRes.Url);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
       
        
    }
}
