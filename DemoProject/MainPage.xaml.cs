/*
 * Hosts a grid of search belts and a presenter that shows one clicked image enlarged. In the
 * browser, the constructor starts a background echo call to the image-bytes service; its outcome
 * either shows the cross-domain message and dims and disables the page, or shows the belts at full
 * opacity, and in both cases sets each belt's service flag. Out of browser the probe is skipped
 * and the window is maximized. When a belt raises ShowLargeImage, the model moves into the
 * presenter at the thumbnail's position and scale and a storyboard animates it to the centre,
 * whose targets SizeChanged keeps current.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GoogleSearchConvBeltPanel;
using GoogleSearchConvBeltUserControl;
using GoogleSearchConvBeltUserControl.ServiceReference1;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace DemoProject
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Loaded from Resources in UserControl_SizeChanged, which also writes its centre targets.
        /// </summary>
        private Storyboard sbImageToCenterLarge;

        public MainPage()
        {
            InitializeComponent();
            
            if (!Application.Current.IsRunningOutOfBrowser)
            {
                // Runs the probe on a worker thread so the five-second wait below does not block
                // the UI thread.
                TaskEx.Run(() => UpdateByIsServiceAlive());
            }
            else
            {
                grdSearchBelts.Opacity = 1;
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }           

            
            // Out of browser uses the OOB template; in the browser the model's PrepareHighResImage
            // is called on click instead.
            cpClickedLargeImage.ContentTemplate =
                 Resources[Application.Current.IsRunningOutOfBrowser ? "ImageDataTemplateHighResOOB" : "ImageDataTemplateHighResWEB" ] as DataTemplate;

        }

        private async void UpdateByIsServiceAlive()
        {
            string EchoReturned = "";
            // The worker blocks on the event until the echo completes or 5000 ms pass, whichever
            // comes first.
            await TaskEx.Run(
               () =>
               {
                   ImageBytesByUrlClient clientEcho = new ImageBytesByUrlClient();
                   //wait object...
                   var mre = new ManualResetEvent(false);
                   clientEcho.EchoCompleted += (s, e) =>
                       {
                            // An error or cancellation leaves EchoReturned at its initial value,
                            // the same as a timeout.
                            if (e.Error == null && !e.Cancelled)
                            {
                                EchoReturned = e.Result;
                            }
                           mre.Set();
                       };
                   clientEcho.EchoAsync("ff");
                   //wait at most 5s...
                   mre.WaitOne(5000);
                   
               }
                   
                );

                if (EchoReturned == "" )
                {
                    // The continuation is not guaranteed to run on the UI thread, so all element
                    // changes are marshalled through the Dispatcher.
                    Dispatcher.BeginInvoke(() =>
                        {
                            this.CrossDomainMsg.Visibility = System.Windows.Visibility.Visible;

                            this.grdSearchBelts.Opacity = 0.1;
                            this.IsEnabled = false;
                            foreach (var item in this.grdSearchBelts.Children)
                            {
                                (item as ucGoogleSearchConvBelt).IsImageBytesByUrlServiceAlive = false;
                            }
                        }
                        );
                    
                }
                else
                {
                    Dispatcher.BeginInvoke(() =>
                        {
                            this.CrossDomainMsg.Visibility = System.Windows.Visibility.Collapsed;

                            this.grdSearchBelts.Opacity = 1;
                            foreach (var item in this.grdSearchBelts.Children)
                            {
                                (item as ucGoogleSearchConvBelt).IsImageBytesByUrlServiceAlive = true;
                            }

                        }
                        );
                    
                }
            
        }

        /// <summary>
        /// Each step uses the thumbnail geometry carried in e.TransPos.
        /// </summary>
        private void ucGoogleSearchConvBelt_ShowLargeImage(object sender, ClickableImageClickedEventArgs e)
        {
            this.cpClickedLargeImage.Content = e.Model;
            
            if (!Application.Current.IsRunningOutOfBrowser)
            {
                (e.Model as MyImageRes).PrepareHighResImage();                
            }

            //prepare the animation...
            cpClickedLargeImageCompTrans.TranslateX = e.TransPos.TT.X;
            // The same scale ST goes to both axes, so the large image starts at the thumbnail's
            // size and place.
            cpClickedLargeImageCompTrans.TranslateY = e.TransPos.TT.Y;
            cpClickedLargeImageCompTrans.ScaleX = e.TransPos.ST;
            cpClickedLargeImageCompTrans.ScaleY = e.TransPos.ST;


            sbImageToCenterLarge.Begin();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sets the first keyframes of storyboard children 1 and 2 to half the new size, e.g.
            // 1200 by 800 gives 600 and 400.
            sbImageToCenterLarge = Resources["sbImageToCenterLarge"] as Storyboard;

            (sbImageToCenterLarge.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value = e.NewSize.Width/2;

            (sbImageToCenterLarge.Children[2] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value = e.NewSize.Height / 2;
        }

        private void cpClickedLargeImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (Resources["sbLargeImageHide"] as Storyboard).Begin();
        }
          
    }
}
