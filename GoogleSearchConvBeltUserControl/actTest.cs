/*
 * A trigger action whose Invoke ignores its parameter and does nothing.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace GoogleSearchConvBeltUserControl
{
    public class actTest : TriggerAction<DependencyObject>
    {
        protected override void Invoke(object parameter)
        {
        }
    }
}
