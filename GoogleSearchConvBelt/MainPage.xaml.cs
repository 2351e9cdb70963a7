/*
 * Hosts the search belts and a large-image overlay. In the browser the belts grid starts
 * non-interactive while a background task sends an echo call to the image-bytes service. The
 * result decides whether the cross-domain message stays visible, and it sets
 * IsImageBytesByUrlServiceAlive on each belt child. Out of browser the message is hidden and the
 * window is maximised. When a belt raises its show-large-image event, the clicked model goes into
 * the content presenter and takes the event's position and scale. A storyboard then animates it to
 * the centre point that SizeChanged keeps current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GoogleSearchConvBeltUserControl.ServiceReference1;
using System.Threading;
using System.Threading.Tasks;
using GoogleSearchConvBeltPanel;
using GoogleSearchConvBeltUserControl;
using System.Windows.Browser;

namespace GoogleSearchConvBelt
{
    public partial class MainPage : UserControl
    {
        #region "Public General methods"
        public MainPage()
        {
            InitializeComponent();

            if (Application.Current.IsRunningOutOfBrowser == false)
            {
                grdSearchBelts.IsHitTestVisible = false;
                // Interaction stays blocked until the echo check succeeds, because only the
                // success branch turns hit testing back on.
                TaskEx.Run(() => UpdateByIsServiceAlive());
            }
            else
            {
                CrossDomainMsg.Visibility = Visibility.Collapsed;
                grdSearchBelts.Opacity = 1;
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }

            cpClickedLargeImage.ContentTemplate = Resources[Application.Current.IsRunningOutOfBrowser ?
                "ImageDataTemplateHighResOOB" : "ImageDataTemplateHighResWEB"] as DataTemplate;
        }

        private async void UpdateByIsServiceAlive()
        {
            string EchoReturned = "";
            await TaskEx.Run(() =>
            {
                ImageBytesByUrlClient myClnt = new ImageBytesByUrlClient();
                // The event links the callback-based service client to a blocking wait inside the
                // task, and both lambdas capture EchoReturned.
                var mre = new System.Threading.ManualResetEvent(false);
                myClnt.EchoCompleted += (s,e) =>
                {
                    if (e.Error == null && !e.Cancelled)
                    {
                        EchoReturned = e.Result;
                    }
                    mre.Set();
                };

                myClnt.EchoAsync("ff");
                // A failed or cancelled echo, or none within 2000 ms, leaves EchoReturned empty,
                // which is then treated as the service being unavailable.
                mre.WaitOne(2000);
            } );

            if (EchoReturned == "")
            {
                // This method is started from a pool thread through TaskEx.Run, so UI changes are
                // sent through the Dispatcher.
                this.Dispatcher.BeginInvoke(() =>
                   {
                        CrossDomainMsg.Visibility = Visibility.Visible;
                        grdSearchBelts.Opacity = 0.1;

                        foreach (var item in grdSearchBelts.Children)
                        {
                            (item as ucGoogleSearchConvBelt).IsImageBytesByUrlServiceAlive = false;
                        }
                   } );
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    grdSearchBelts.IsHitTestVisible = true;
                    CrossDomainMsg.Visibility = Visibility.Collapsed;
                    grdSearchBelts.Opacity = 1;

                    foreach (var item in grdSearchBelts.Children)
                    {
                        (item as ucGoogleSearchConvBelt).IsImageBytesByUrlServiceAlive = true;
                    }
                } );
            }
        }
        #endregion

        #region "Public methods"
        void ucGoogleSearchConvBelt_ShowLargeImage(object sender, ClickableImageClickedEventArgs e)
        {
            cpClickedLargeImage.Content = e.Model;

            // In the browser the high res image has to be prepared through the image slice
            // service, which works there in a sandbox mode (cross site)
            if (Application.Current.IsRunningOutOfBrowser == false)
            {
                (e.Model as MyImageRes).PrepareHighResImage();
            }

            // The overlay takes the translate and uniform scale carried in the event, and these
            // are set before the storyboard begins animating from them.
            cpClickedLargeImageCompTrans.TranslateX = e.TransPos.TT.X;
            cpClickedLargeImageCompTrans.TranslateY = e.TransPos.TT.Y;
            cpClickedLargeImageCompTrans.ScaleX = e.TransPos.ST;
            cpClickedLargeImageCompTrans.ScaleY = e.TransPos.ST;

            // sbImageToCenterLarge is only assigned in UserControl_SizeChanged, so this relies on
            // a size change having happened first.
            sbImageToCenterLarge.Begin();
        }
        #endregion

        #region "STB's"
        Storyboard sbImageToCenterLarge;

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Children 1 and 2 of the storyboard use their first key frame's value as a target.
            // Half the new width and height point at the control's centre; for example, 800 by 600
            // gives 400 and 300.
            sbImageToCenterLarge = Resources["sbImageToCenterLarge"] as Storyboard;
            (sbImageToCenterLarge.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value =
                e.NewSize.Width / 2;

            (sbImageToCenterLarge.Children[2] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value =
                e.NewSize.Height / 2;
        }

        private void cpClickedLargeImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (Resources["sbLargeImageHide"] as Storyboard).Begin();
        }
        #endregion

        #region "Event handlers"
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the service download in a new browser window without toolbar, location bar,
            // status bar or menu bar.
            System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://YOUR SITE/ImageBytesByUrlService.zip"),
                    "_blank", "toolbar=no,location=no,status=no,menubar=no,resizable=yes");
        }
        #endregion
    }
}
