using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace GoogleSearchConvBeltPanel
{
    /// <summary>
    /// Attached properties that let a panel fill its children from a bound collection, wrapping
    /// each item in a centered presenter.
    /// </summary>
    public class PanelChildrenBinder
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached("ItemsSource", typeof(object), typeof(PanelChildrenBinder),
                new PropertyMetadata(null, ItemsSourceChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.RegisterAttached("ItemTemplate", typeof(DataTemplate), typeof(PanelChildrenBinder), new PropertyMetadata(null));

        /// <summary>
        /// Static, so only the most recently bound panel and collection are tracked; binding a
        /// second panel replaces both.
        /// </summary>
        static ObservableCollection<object> Model;
        static AnimConvbeltPanel Pane;

        public static object GetItemsSource(DependencyObject obj)
        {
            return obj.GetValue(ItemsSourceProperty);
        }

        public static void SetItemsSource(DependencyObject obj, object value)
        {
            obj.SetValue(ItemsSourceProperty, value);
        }

        public static DataTemplate GetItemTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(ItemTemplateProperty);
        }

        public static void SetItemTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(ItemTemplateProperty, value);
        }

        private static void ItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // A source that is not an IEnumerable of objects gives null here, and the constructor
            // then throws.
            Model = new ObservableCollection<object>(
                e.NewValue as IEnumerable<object>);

            Model.CollectionChanged += new NotifyCollectionChangedEventHandler(c_CollectionChanged);
            // Pane is null if the target is not an AnimConvbeltPanel, so the loop below would
            // throw.
            Pane = obj as AnimConvbeltPanel;

            // An empty source leaves the panel's existing children in place.
            if (Model.Count > 0)
            {
                Pane.Children.Clear();

                foreach (Object o in Model)
                {
                    ContentPresenter cp = new ContentPresenter();

                    cp.HorizontalAlignment = HorizontalAlignment.Center;
                    cp.VerticalAlignment = VerticalAlignment.Center;

                    // Without a template the presenter shows the item with its default rendering.
                    DataTemplate datatemplate = obj.GetValue(ItemTemplateProperty) as DataTemplate;
                    if(datatemplate != null)
                    {
                        //Setting DataTemplate.
                        cp.ContentTemplate = datatemplate;
                    }

                    cp.Content = o;

                    Pane.AddChild(cp, Model.Count);
                }

                // Runs once after every item is added, so the panel lays out the whole set
                // together.
                Pane.InitNewChildren(1,Model.Count);
            }
        }

        static void c_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first new item is read, and it must be an Image; other change kinds, such
            // as removals, have no NewItems and throw here.
            Image im = e.NewItems[0] as Image;

            ContentPresenter cp = new ContentPresenter();
            cp.ContentTemplate = null;
            cp.Content = im;

            Pane.Children.Add(cp);
        }


    }
}
