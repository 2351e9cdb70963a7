/*
 * Opens the Popup given through the Menu dependency property at the pointer when the attached
 * element is right-clicked. The handler is wired in OnAttached and removed in OnDetaching, so it
 * reacts only while the behavior is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using System.Windows.Controls.Primitives;

namespace GoogleSearchConvBeltUserControl
{
    public class ImageBehavior : Behavior<DependencyObject>
    {

        protected override void OnAttached()
        {
            // The associated object must be a UIElement. Any other type makes the as cast yield
            // null, and the subscription then throws.
            base.OnAttached();
            (this.AssociatedObject as UIElement).MouseRightButtonDown += 
                new MouseButtonEventHandler(ImageBehavior_MouseRightButtonDown);
        }

        void ImageBehavior_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from routing on to ancestor elements.
            e.Handled = true;
            Point senderPoint = e.GetPosition(sender as UIElement);
            // Menu must be set before the first right click, since a null Popup makes this line
            // throw.
            Menu.HorizontalOffset = senderPoint.X;
            Menu.VerticalOffset = senderPoint.Y;
            Menu.IsOpen = true;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            (this.AssociatedObject as UIElement).MouseRightButtonDown -=
                new MouseButtonEventHandler(ImageBehavior_MouseRightButtonDown);
        }

        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof(Popup), typeof(ImageBehavior), new PropertyMetadata(null));

        public Popup Menu
        {
            get { return (Popup)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

    }
}
