using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using GoogleSearchConvBeltPanel;

namespace GoogleSearchConvBeltUserControl
{
    /// <summary>
    /// Attached property that fills an AnimConvbeltPanel with one templated ContentPresenter per
    /// MyImageRes in the bound collection.
    /// </summary>
    public class PanelChildrenBinder
    {
        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.RegisterAttached("Children",
            typeof(ObservableCollection<MyImageRes>), typeof(PanelChildrenBinder),
            new PropertyMetadata(null, new PropertyChangedCallback(ChildrenChanged)));

        /// <summary>
        /// These fields are static, so they hold the most recently bound collection and panel,
        /// shared by every panel using this property.
        /// </summary>
        private static ObservableCollection<MyImageRes> c = null;
        private static AnimConvbeltPanel pt = null;
        private static DataTemplate dt = null;

        private PanelChildrenBinder()
        {
        }

        public static ObservableCollection<MyImageRes> GetChildren(DependencyObject obj)
        {
            return (ObservableCollection<MyImageRes>)obj.GetValue(ChildrenProperty);
        }

        public static void SetChildren(DependencyObject obj, ObservableCollection<MyImageRes> value)
        {
            obj.SetValue(ChildrenProperty, value);
        }

        /// <summary>
        /// Runs each time a new collection is assigned; the previous collection's handler stays
        /// subscribed.
        /// </summary>
        private static void ChildrenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            c = e.NewValue as ObservableCollection<MyImageRes>;
            c.CollectionChanged += new NotifyCollectionChangedEventHandler(c_CollectionChanged);
            pt = obj as AnimConvbeltPanel;
            // An empty collection leaves the panel's existing children in place.
            if (c.Count > 0)
            {
                pt.Children.Clear();
                foreach (MyImageRes r in c)
                {
                    ContentPresenter cp = new ContentPresenter();
                    cp.HorizontalAlignment = HorizontalAlignment.Center;
                    cp.VerticalAlignment = VerticalAlignment.Center;
                    // The template is looked up once in application resources and reused for every
                    // later item.
                    if (PanelChildrenBinder.dt == null)
                    {
                        PanelChildrenBinder.dt = Application.Current.Resources["ImageDataTemplate"] as DataTemplate;
                    }
                    cp.ContentTemplate = PanelChildrenBinder.dt;
                    cp.Content = r;
                    // Every child is added with the total count, so the panel knows the final size
                    // while it is still filling.
                    pt.AddChild(cp, c.Count);
                }
                // Called only after all children are added; starts from index 1 over the full
                // count.
                pt.InitNewChildren(1, c.Count);
            }
        }

        static void c_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals and resets carry no new items and change nothing here.
            if (e.NewItems == null || e.NewItems.Count == 0)
            {
                return;
            }
            // Only the first new item is used, and it is added without the shared template.
            Image imageRow = e.NewItems[0] as Image;
            ContentPresenter cp = new ContentPresenter();
            cp.ContentTemplate = null;
            cp.Content = imageRow;
            pt.Children.Add(cp);
        }
    }
}
