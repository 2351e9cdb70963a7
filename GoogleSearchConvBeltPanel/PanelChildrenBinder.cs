/*
 * Attached properties that fill an AnimConvbeltPanel with one ContentPresenter per item of a bound
 * sequence. Setting ItemsSource rebuilds every child from scratch and subscribes to the source's
 * change notifications, if it raises any. Later changes drop presenters whose content left the
 * source and append one for the first added item. The panel is then reinitialised through
 * InitNewChildren.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace GoogleSearchConvBeltPanel
{
    public class PanelChildrenBinder
    {
        /// <summary>
        /// Registered as object, so any value may be bound; ItemsSourceChanged treats anything that
        /// is not IEnumerable as empty.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached("ItemsSource", typeof(object), typeof(PanelChildrenBinder),
                new PropertyMetadata(null, ItemsSourceChanged));

        /// <summary>
        /// No change callback: the template is read only when ItemsSource changes or an item is
        /// added, so setting it later leaves existing presenters unchanged.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.RegisterAttached("ItemTemplate", typeof(DataTemplate), typeof(PanelChildrenBinder), new PropertyMetadata(null));

        /// <summary>
        /// Static, so both hold the items and panel of the latest ItemsSource change, and
        /// notifications from any subscribed source act on that panel.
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
            // Any sequence is taken, of objects or of values; no source gives an empty model.
            Model = new ObservableCollection<object>(
                (e.NewValue as IEnumerable ?? new object[0]).Cast<object>());

            // The handler watches the bound source itself, and no longer the one it replaces.
            if (e.OldValue is INotifyCollectionChanged)
            {
                (e.OldValue as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(ItemsSource_CollectionChanged);
            }
            if (e.NewValue is INotifyCollectionChanged)
            {
                (e.NewValue as INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(ItemsSource_CollectionChanged);
            }
            // A target that is not an AnimConvbeltPanel leaves Pane null, and the Clear below then
            // throws NullReferenceException.
            Pane = obj as AnimConvbeltPanel;

            // An empty source empties the panel as well.
            Pane.Children.Clear();
            if (Model.Count > 0)
            {
                foreach (Object o in Model)
                {
                    ContentPresenter cp = new ContentPresenter();

                    cp.HorizontalAlignment = HorizontalAlignment.Center;
                    cp.VerticalAlignment = VerticalAlignment.Center;

                    DataTemplate datatemplate = obj.GetValue(ItemTemplateProperty) as DataTemplate;
                    if(datatemplate != null)
                    {
                        //Setting DataTemplate.
                        cp.ContentTemplate = datatemplate;
                    }

                    cp.Content = o;

                    // The second argument is the total item count, the same for every child, not
                    // the item's index.
                    Pane.AddChild(cp, Model.Count);
                }

                Pane.InitNewChildren(1,Model.Count);
            }
        }

        static void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The presenters of items that left the source are taken off the panel. Of the new
            // items only the first is added, with the panel's template, and the panel is laid out
            // again for the new count.
            List<object> items = ((IEnumerable)sender).Cast<object>().ToList();
            // Contains matches by Equals; the ToList copy lets Children be changed inside the
            // loop.
            foreach (ContentPresenter gone in Pane.Children.OfType<ContentPresenter>()
                .Where(p => !items.Contains(p.Content)).ToList())
            {
                Pane.Children.Remove(gone);
            }

            // NewItems is null for removals and resets, so those only remove presenters.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                ContentPresenter cp = new ContentPresenter();
                // No Center alignment is set here, unlike presenters built in ItemsSourceChanged.
                cp.ContentTemplate = Pane.GetValue(ItemTemplateProperty) as DataTemplate;
                cp.Content = e.NewItems[0];

                // The second argument is one more than the current child count, e.g. 3 with two
                // children present.
                Pane.AddChild(cp, Pane.Children.Count + 1);
            }

            if (Pane.Children.Count > 0)
            {
                Pane.InitNewChildren(1, Pane.Children.Count);
            }
        }


    }
}
