/*
 * Runs an image search and shows the results on a spinning belt panel, switching visual states as
 * the search goes on. The ViewModel made in the constructor raises FetchingResults, which moves
 * the control to a waiting state, and OnResults, which shows the belt's children. Two dependency
 * properties pass values inward, one into the search textbox and one into the ViewModel. Mouse
 * input spins or stops the belt, and clicking an image raises ShowLargeImage with its position
 * converted to the parent's coordinates.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GoogleSearchConvBeltPanel;
using Point = System.Windows.Point;

#endregion

namespace GoogleSearchConvBeltUserControl
{
    public partial class ucGoogleSearchConvBelt : UserControl
    {
        #region Constructor, unmanaged Events and Event Handler

        public event EventHandler<ClickableImageClickedEventArgs> ShowLargeImage;
        /// <summary>
        /// The ViewModel gets this control's Dispatcher and becomes the DataContext that the
        /// property callbacks and handlers below cast back to, so replacing the DataContext
        /// elsewhere breaks them.
        /// </summary>
        public ucGoogleSearchConvBelt()
        {
            InitializeComponent();
            DataContext = new ViewModel(Dispatcher);
            (DataContext as ViewModel).FetchingResults += ViewModel_FetchingResults;
            (DataContext as ViewModel).OnResults += ViewModel_OnResults;
        }

        private void ViewModel_FetchingResults(object sender, EventArgs e)
        {
            VisualStateManager.GoToState(this, "WaitForResults", true);
        }

        /// <summary>
        /// The items stay hidden until every thumbnail has loaded.
        /// </summary>
        private void ViewModel_OnResults(object sender, EventArgs e)
        {
            AnimConvbeltPanel.ShowChildren();
            VisualStateManager.GoToState(this, "OnResults", true);
        }

        #endregion

        public string InitialSearchText
        {
            get { return (string) GetValue(InitialSearchTextProperty); }
            set { SetValue(InitialSearchTextProperty, value); }
        }

       public static readonly DependencyProperty InitialSearchTextProperty =
           DependencyProperty.Register("InitialSearchText",
                                       typeof (string),
                                       typeof (ucGoogleSearchConvBelt),
                                       new PropertyMetadata(string.Empty, InitialSearchTextChanged));
        /// <summary>
        /// The default is string.Empty, so setting an empty string first raises no callback; any
        /// other value overwrites whatever the user has typed.
        /// </summary>
        private static void InitialSearchTextChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            (dp as ucGoogleSearchConvBelt).tbxSearchText.Text = (string) e.NewValue;

        }


        public bool IsImageBytesByUrlServiceAlive
        {
            get { return (bool) GetValue(IsImageBytesByUrlServiceAliveProperty); }
            set
            {
                SetValue(IsImageBytesByUrlServiceAliveProperty, value);
            }
        }

        public static readonly DependencyProperty IsImageBytesByUrlServiceAliveProperty =
            DependencyProperty.Register("IsImageBytesByUrlServiceAlive",
                                        typeof (bool),
                                        typeof (ucGoogleSearchConvBelt),
                                        new PropertyMetadata(false, IsImageBytesByUrlServiceAliveChanged));

        /// <summary>
        /// Each change goes to the ViewModel; the initial false default raises no callback, so the
        /// ViewModel keeps its own value until the property changes.
        /// </summary>
        private static void IsImageBytesByUrlServiceAliveChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            (((dp as FrameworkElement).DataContext) as ViewModel).IsImageBytesByUrlServiceAlive = (bool) e.NewValue;
        }

        #region Events Handler

        private void AnimConvbeltPanel_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Math.Sign reduces the wheel delta to -1, 0 or 1: a delta of 120 passes 1 and -240
            // passes -1, so the size of the turn is discarded.
            AnimConvbeltPanel.DoSpinAnimation(Math.Sign(e.Delta));
            // Marking the event handled keeps the wheel from also reaching elements higher up the
            // tree.
            e.Handled = true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts a search only while the command can execute; otherwise the key does
            // nothing.
            if (e.Key == Key.Enter && (DataContext as ViewModel).SearchCommand.CanExecute(null))
            {
                (DataContext as ViewModel).DoSearch(null);
            }
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Reads the current state of the first state group on LayoutRoot, which is null until
            // a state has been entered.
            VisualState currentState = (VisualStateManager.GetVisualStateGroups(LayoutRoot)[0] as VisualStateGroup).CurrentState;

            // Before any results, or while a search is running, pointer movement changes nothing.
            if (currentState == null || currentState.Name == "WaitForResults") return;

            var lsUIE = VisualTreeHelper.FindElementsInHostCoordinates(e.GetPosition(null), sender as UIElement);

            // Index 1 is the element just below the topmost hit; when that is the inside-zone
            // polygon, or the search grid is under the pointer, the pointer is over the search
            // area. With fewer than two hits there is no such element.
            if (lsUIE.ElementAtOrDefault(1) == polyConvBeltInsideZone || lsUIE.Contains(grid))
            {
                // Over the search area the belt stops and the control leaves the results state;
                // moving off it returns to OnResults.
                AnimConvbeltPanel.StopSpinAnimation();
                VisualStateManager.GoToState(this, "Unknown", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "OnResults", true);
            }
        }

        private void AnimConvbeltPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void AnimConvbeltPanel_ClickableImageClicked(object sender, ClickableImageClickedEventArgs e)
        {
            // Maps this control's origin into its parent's coordinates, so Parent must be a
            // UIElement. With the control at (50,20) in its parent and an image translate of
            // (100,40), the raised event carries (150,60) with the scale unchanged.
            var tpParent = TransformToVisual((Parent as UIElement)).Transform(new Point(0,0));

            if (ShowLargeImage != null)
            {
                ShowLargeImage(this, new ClickableImageClickedEventArgs
                                       {
                                           TransPos = new TransformationPosition(
                                               new Point(e.TransPos.TT.X + tpParent.X, e.TransPos.TT.Y + tpParent.Y),
                                               e.TransPos.ST),
                                           Model = e.Model
                                       });
            }
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // Selecting the text before focusing means the next keystrokes replace the previous
            // search text.
            tbxSearchText.SelectAll();
            tbxSearchText.Focus();
        }

        #endregion
    }
}
