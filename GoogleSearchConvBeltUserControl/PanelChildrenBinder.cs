/*
 * Mirrors an ObservableCollection of MyImageRes into an AnimConvbeltPanel as ContentPresenters.
 * Assigning a collection rebuilds all of the panel's children and subscribes to that collection,
 * and each later addition appends one presenter. The collection, panel and template are held in
 * static fields, so every use of the property shares them. The change handler therefore always
 * works on the panel that was assigned last.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using GoogleSearchConvBeltPanel;

namespace GoogleSearchConvBeltUserControl
{
    public class PanelChildrenBinder
    {
        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.RegisterAttached("Children",
            typeof(ObservableCollection<MyImageRes>), typeof(PanelChildrenBinder),
            new PropertyMetadata(null, new PropertyChangedCallback(ChildrenChanged)));

        private static ObservableCollection<MyImageRes> Images = null;
        private static AnimConvbeltPanel Pane = null;
        private static DataTemplate Template = null;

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
        /// Runs each time a new collection is assigned; the previous collection's handler is
        /// removed, and no collection counts as an empty one.
        /// </summary>
        private static void ChildrenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                (e.OldValue as ObservableCollection<MyImageRes>).CollectionChanged -= new NotifyCollectionChangedEventHandler(Images_CollectionChanged);
            }
            Images = e.NewValue as ObservableCollection<MyImageRes> ?? new ObservableCollection<MyImageRes>();
            Images.CollectionChanged += new NotifyCollectionChangedEventHandler(Images_CollectionChanged);
            // The target must be an AnimConvbeltPanel. Otherwise Pane is null and the Clear call
            // below throws.
            Pane = obj as AnimConvbeltPanel;
            // An empty collection empties the panel as well.
            Pane.Children.Clear();
            if (Images.Count > 0)
            {
                foreach (MyImageRes r in Images)
                {
                    ContentPresenter cp = new ContentPresenter();
                    cp.HorizontalAlignment = HorizontalAlignment.Center;
                    cp.VerticalAlignment = VerticalAlignment.Center;
                    // The template is looked up in the application resources once and then reused
                    // for every later rebuild.
                    if (PanelChildrenBinder.Template == null)
                    {
                        PanelChildrenBinder.Template = Application.Current.Resources["ImageDataTemplate"] as DataTemplate;
                    }
                    cp.ContentTemplate = PanelChildrenBinder.Template;
                    cp.Content = r;
                    // The second argument is the collection's full count on every call, not a
                    // running index: with three images it is 3 each time.
                    Pane.AddChild(cp, Images.Count);
                }
                // This runs once after all children are added, and only when there is at least
                // one.
                Pane.InitNewChildren(1, Images.Count);
            }
        }

        static void Images_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals and resets carry no new items, so they leave the panel unchanged.
            if (e.NewItems == null || e.NewItems.Count == 0)
            {
                return;
            }
            // Only the first new item is used; it is added with the shared template, and the panel
            // is laid out again for the new count.
            MyImageRes imageRow = e.NewItems[0] as MyImageRes;
            ContentPresenter cp = new ContentPresenter();
            // Unlike the rebuild path, this fetches the template from the resources on every call
            // and sets no alignment.
            cp.ContentTemplate = Application.Current.Resources["ImageDataTemplate"] as DataTemplate;
            cp.Content = imageRow;
            // With four children present, AddChild receives 5. The count is read again afterwards
            // for InitNewChildren.
            Pane.AddChild(cp, Pane.Children.Count + 1);
            Pane.InitNewChildren(1, Pane.Children.Count);
        }
    }
}
