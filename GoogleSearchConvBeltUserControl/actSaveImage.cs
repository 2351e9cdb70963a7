/*
 * For a MyImageRes target, loads the image at its URL into a BitmapImage and shows a save dialog
 * once the image has opened.
 */
using System;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Imaging;
using System.Windows;

namespace GoogleSearchConvBeltUserControl
{
    public class actSaveImage : TargetedTriggerAction<DependencyObject>
    {
        private BitmapImage bi;
        protected override void Invoke(object parameter)
        {
            MyImageRes r = this.TargetObject as MyImageRes;
            bi = new BitmapImage();
            bi.ImageOpened += new EventHandler<RoutedEventArgs>((s, e) =>
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.ShowDialog();
            });
            // The ImageOpened handler is attached before the source is set, and setting the source
            // starts the load.
            bi.UriSource = new Uri(r.ImageRes.Url);
        }
    }
}
