/*
 * Marks or unmarks the image bound to the element that raised the trigger, and swallows the right
 * click.
 */
namespace GoogleSearchConvBeltUserControl
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class actRightClickMark : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// The parameter must be a MouseButtonEventArgs and the element's DataContext a MyImageRes;
        /// otherwise a cast or null access throws.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            ((MouseButtonEventArgs) parameter).Handled = true; // prevent context menu after right click

            ((AssociatedObject as FrameworkElement).DataContext as MyImageRes).MarkUnmark();
        }
    }
}
