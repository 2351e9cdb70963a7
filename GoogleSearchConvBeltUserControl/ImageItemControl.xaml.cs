using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GoogleSearchConvBeltUserControl
{
    /// <summary>
    /// The item view of one result on the belt. Each thumbnail that has loaded adds one to
    /// VM.LoadedImagesCounter.
    /// </summary>
    public partial class ImageItemControl : UserControl
    {
        public ImageItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the thumbnail bytes that came through the service, else loads the thumbnail URL.
        /// Loaded comes again each time the belt moves the item, so the thumbnail is set once.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            MyImageRes item = DataContext as MyImageRes;
            if (imgThumbnail.Source != null)
            {
                return;
            }

            if (item.ImageSrc != null)
            {
                imgThumbnail.Source = item.ImageSrc;
                item.VM.LoadedImagesCounter++;
            }
            else
            {
                BitmapImage thumbnail = new BitmapImage(new Uri(item.ImageRes.TbImage.Url));
                thumbnail.ImageOpened += (s, args) => item.VM.LoadedImagesCounter++;
                imgThumbnail.Source = thumbnail;
            }
        }
    }
}
