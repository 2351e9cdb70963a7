using System.Collections.Generic;
using Google.API.Search;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using GoogleSearchConvBeltUserControl.ServiceReference1;
using System.IO;
using System.Windows.Threading;
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using System.ServiceModel;

namespace GoogleSearchConvBeltUserControl
{
    /// <summary>
    /// Runs the image search and holds its results, and tracks how many thumbnails have loaded so
    /// that OnResults is raised once all of them are in.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        private int _LoadedImagesCounter;
        public Dispatcher UiDispatcher;

        public static double ItemWidthHeigtStatic = 150d;
        
        /// <summary>
        /// Event is set when a new set of results were collected. 
        /// </summary>
        public event EventHandler OnResults;
        public event EventHandler FetchingResults;

        public double ItemWidthHeigt
        {
            get
            {
                return ItemWidthHeigtStatic;
            }
        }

        public double MinusHalfItemWidthHeigt
        {
            get
            {
                return -ItemWidthHeigtStatic/2;
            }
        }
        /// <summary>
        /// This is set on every imageLoaded event (which is fired in the ImageItemControl).
        /// When it reaches "ActualNumOfResults" it is deemed that all images have loaded
        /// </summary>
        public int LoadedImagesCounter
        {
            set
            {
                _LoadedImagesCounter = value;
                //Check if all expected images has been loaded...
                if (this.ActualNumOfResults > 0 && _LoadedImagesCounter >= this.ActualNumOfResults)
                {
                    UiDispatcher.BeginInvoke(() =>
                                                 {
                                                     if (OnResults != null)
                                                         OnResults(this, EventArgs.Empty);
                                                 });

                }
            }
            get { return _LoadedImagesCounter; }
        }

        private ObservableCollection<MyImageRes> _Images;
        public ObservableCollection<MyImageRes> Images
        {
            set
            {
                _Images = value;
                //Reset the loaded images counter - this is used, so that the prograssbar will be active...
                _LoadedImagesCounter = 0;
                // Assigning null throws here, because Count is read.
                this.ActualNumOfResults = _Images.Count;
                OnPropertyChanged("Images");
            }
            get
            {
                return _Images;
            }
        }

        private string _SearchText;
        public string SearchText
        {
            set
            {
                _SearchText = value;
                (SearchCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
            get
            {
                return _SearchText;
            }
        }

        private MyImageRes _ClickableImage = null;
        public MyImageRes ClickableImage
        {
            set
            {
                
                // Only one image is clickable at a time: the previous one is cleared before the
                // new one is flagged. Assigning null throws at the flag step.
                if (_ClickableImage != value)
                {
                    if (_ClickableImage != null)
                    {
                        _ClickableImage.IsClickableImage = false;
                    }

                    _ClickableImage = value;

                    _ClickableImage.IsClickableImage = true;
                }
            }
            get
            {
                return _ClickableImage;
            }
        }
        public ICommand SearchCommand
        {
            set;
            get;
        }


        private int _ActualNumOfResults;
        public ViewModel(Dispatcher disp)
        {
            
            UiDispatcher = disp;
            // These are the choices offered for the maximum number of results; the first one, 25,
            // is the default.
            this.MaxNumOfResults = new int[] { 25, 45, 64 };
            this.MaxNumOfResultsSelected = this.MaxNumOfResults[0];

            SearchCommand = new DelegateCommand(
                DoSearch,
                CanSearch);

        }

        /// <summary>
        /// This method is similar to the Google C-Sharp client Seardh(searchText) method - 
        /// but adds the usage of a web service which gets an array of bytes of the original image resource. 
        /// This gives a better performance than the original method, as it concurrently fetches all the images using a web service.
        /// This method is used if the "IsImageBytesByUrlServiceAlive" is set to true. 
        /// </summary>
        public async void DoSearch(object param)
        {
            // FetchingResults is raised before the query starts, so listeners can show progress.
            if (this.FetchingResults != null)
                this.FetchingResults(this, EventArgs.Empty);

            GimageSearchClient gisc = new GimageSearchClient();
            // Wraps the client's Begin/End pair in a task, using the search text and the selected
            // maximum as arguments. A search that fails leaves the belt as it is.
            IList<IImageResult> res;
            try
            {
                res = await Task<IList<IImageResult>>.Factory.FromAsync<string, int>(gisc.BeginSearch, gisc.EndSearch, this._SearchText, this.MaxNumOfResultsSelected, null);
            }
            catch (Exception)
            {
                return;
            }

            // With the service, all thumbnail bytes come back in one call, and Images is set only
            // when that call completes; without it, Images is set right away and each image loads
            // on its own.
            if (this.IsImageBytesByUrlServiceAlive)
            {
                List<BitmapImage> bis = new List<BitmapImage>();
                ImageBytesByUrlClient serviceClient = new ImageBytesByUrlClient();
                serviceClient.GetImagesBytesCompleted += (s, e) =>
                {
                    // Without the bytes, each image loads from its thumbnail URL, as without the
                    // service.
                    if (e.Error != null || e.Cancelled)
                    {
                        serviceClient.Abort();
                        this.Images = new ObservableCollection<MyImageRes>(res.Select(ir => new MyImageRes(this, ir)));
                        return;
                    }
                    ((ICommunicationObject)serviceClient).BeginClose(null, null);

                    foreach (var item in e.Result)
                    {
                        using (MemoryStream ms = new MemoryStream(item))
                        {
                            BitmapImage bi = new BitmapImage();
                            bi.SetSource(ms); 
                            bis.Add(bi);
                        }
                    }

                    // Pairs each result with a bitmap by position, which assumes the service
                    // returns bytes in the same order as Urls, one entry per URL. IndexOf makes
                    // this quadratic, and equal results would get the same bitmap.
                    this.Images = new ObservableCollection<MyImageRes>(res.Select(ir => new MyImageRes(this, ir,bis[res.IndexOf(ir)])));
                };

                // These are the thumbnail URLs, not the full-size ones that PrepareHighResImage
                // fetches.
                List<string> Urls = new List<string>(res.Select(r => r.TbImage.Url));

                serviceClient.GetImagesBytesAsync(Urls);
            }
            else
            {

                this.Images = new ObservableCollection<MyImageRes>(res.Select(ir => new MyImageRes(this, ir)));
            }
        }

        private bool CanSearch(object param)
        {
            // An empty or unset SearchText disables the search.
            return !string.IsNullOrEmpty(SearchText);
        }

        /// <summary>
        /// The set number of max. results the user has selected
        /// </summary>
        public int[] MaxNumOfResults { get; set; }

        public int MaxNumOfResultsSelected { get; set; }

        /// <summary>
        /// The actual number of results (google has 64 max.)
        /// </summary>
        public int ActualNumOfResults
        {
            set
            {
                _ActualNumOfResults = value;
                OnPropertyChanged("ActualNumOfResults");
            }
            get
            {
                return _ActualNumOfResults;
            }
        }

       
        /// <summary>
        /// If true, we use the wcf service called ImageBytesByUrlClient which concurrenlty fetches the images for this ViewModel.
        /// The result is a performance gain.
        /// </summary>
        public bool IsImageBytesByUrlServiceAlive { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
    }
}
