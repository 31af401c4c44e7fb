// Stand-in for Syncfusion's SfListView (Syncfusion.SfListView.XForms): a plain vertical list view. It shows
// ItemTemplate (or a DataTemplateSelector's choice; a ViewCell gives its View) once per item of
// ItemsSource with the item as BindingContext, grouped under GroupHeaderTemplate when DataSource
// has group descriptors. A tap on a row (a TapGestureRecognizer on the row view) runs TapCommand
// with an ItemTappedEventArgs. The rows are the children of a Grid inside a ScrollView, which is
// this view's Content.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty GroupHeaderTemplateProperty =
            BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty GroupHeaderSizeProperty =
            BindableProperty.Create(nameof(GroupHeaderSize), typeof(double), typeof(SfListView), 40d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfListView), Orientation.Vertical);

        public static readonly BindableProperty LayoutManagerProperty =
            BindableProperty.Create(nameof(LayoutManager), typeof(LayoutBase), typeof(SfListView), null, propertyChanged: OnLayoutManagerChanged);

        /// <summary>
        /// Stored but never read by this stub, so even true leaves every group expanded;
        /// Syncfusion's SfListView lets a tap on a group header collapse and expand that group when
        /// this is true.
        /// </summary>
        public static readonly BindableProperty AllowGroupExpandCollapseProperty =
            BindableProperty.Create(nameof(AllowGroupExpandCollapse), typeof(bool), typeof(SfListView), false);

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView), null);

        private readonly Grid rows;
        private int ungroupedCount;

        public SfListView()
        {
            DataSource = new Syncfusion.DataSource.DataSource();
            DataSource.GroupDescriptors.CollectionChanged += (sender, e) => Refresh();

            rows = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            Content = new ScrollView { Content = rows };
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        // Its BindingContext is a Syncfusion.DataSource.GroupResult (Key, Items).
        public DataTemplate GroupHeaderTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderTemplateProperty); }
            set { SetValue(GroupHeaderTemplateProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        public double GroupHeaderSize
        {
            get { return (double)GetValue(GroupHeaderSizeProperty); }
            set { SetValue(GroupHeaderSizeProperty, value); }
        }

        public AutoFitMode AutoFitMode
        {
            get { return (AutoFitMode)GetValue(AutoFitModeProperty); }
            set { SetValue(AutoFitModeProperty, value); }
        }

        // Vertical, the only orientation the app uses.
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public LayoutBase LayoutManager
        {
            get { return (LayoutBase)GetValue(LayoutManagerProperty); }
            set { SetValue(LayoutManagerProperty, value); }
        }

        // Bound by the app, which never allows it: groups stay expanded.
        public bool AllowGroupExpandCollapse
        {
            get { return (bool)GetValue(AllowGroupExpandCollapseProperty); }
            set { SetValue(AllowGroupExpandCollapseProperty, value); }
        }

        // Run with an ItemTappedEventArgs when a row is tapped.
        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public Syncfusion.DataSource.DataSource DataSource { get; }

        private bool IsGrouped => DataSource.GroupDescriptors.Count > 0;

        private int SpanCount => Math.Max(1, (LayoutManager as GridLayout)?.SpanCount ?? 1);

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= list.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += list.OnCollectionChanged;
            list.Refresh();
        }

        private static void OnLayoutManagerChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is LayoutBase oldLayout)
                oldLayout.PropertyChanged -= list.OnLayoutPropertyChanged;
            if (newValue is LayoutBase newLayout)
                newLayout.PropertyChanged += list.OnLayoutPropertyChanged;
            list.Refresh();
        }

        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfListView)bindable).Refresh();
        }

        private void OnLayoutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }

        // Items added at the end of an ungrouped list are appended; any other change rebuilds.
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only an append to an ungrouped list is handled in place; an insert, removal, move,
            // reset or any change to a grouped list rebuilds every row, whereas Syncfusion's
            // SfListView updates just the rows affected.
            var appended = e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null
                && !IsGrouped && e.NewStartingIndex == ungroupedCount;
            if (!appended)
            {
                Refresh();
                return;
            }
            foreach (var item in e.NewItems)
                AddItemRow(item, ungroupedCount++);
        }

        // Rebuilds every row from ItemsSource.
        private void Refresh()
        {
            // Unlike Syncfusion's SfListView, which creates views only for the rows in sight and
            // reuses them while scrolling, this stub builds a view for every item and discards and
            // recreates all of them on each refresh, so state held only in a row view is lost.
            rows.Children.Clear();
            rows.RowDefinitions.Clear();
            rows.ColumnDefinitions.Clear();
            ungroupedCount = 0;
            for (var i = 0; i < SpanCount; i++)
                rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var items = ItemsSource;
            if (items == null)
                return;

            if (!IsGrouped)
            {
                foreach (var item in items)
                    AddItemRow(item, ungroupedCount++);
                return;
            }

            // Only the first group descriptor is used (see DataSource.Group), so there is a single
            // level of groups, whereas Syncfusion's SfListView nests one level of groups per
            // descriptor.
            foreach (var group in DataSource.Group(items))
            {
                var header = CreateView(GroupHeaderTemplate, group);
                SetSize(header, GroupHeaderSize);
                Place(header, AddLine(), 0);
                Grid.SetColumnSpan(header, SpanCount);

                var firstLine = LineCount;
                for (var i = 0; i < group.Items.Count; i++)
                    AddItemRow(group.Items[i], i, firstLine);
            }
        }

        // Adds the row of the index-th item, counting lines from firstLine.
        private void AddItemRow(object item, int index, int firstLine = 0)
        {
            var line = firstLine + index / SpanCount;
            while (LineCount <= line)
                AddLine();

            var view = CreateView(ItemTemplate, item);
            if (AutoFitMode == AutoFitMode.None)
                SetSize(view, ItemSize);
            var tap = new TapGestureRecognizer();
            tap.Command = new Command(() => OnRowTapped(item));
            view.GestureRecognizers.Add(tap);
            Place(view, line, index % SpanCount);
        }

        private void OnRowTapped(object item)
        {
            var args = new ItemTappedEventArgs(item);
            var command = TapCommand;
            if (command != null && command.CanExecute(args))
                command.Execute(args);
        }

        // The template's view (a ViewCell's View) with the given BindingContext; a label showing
        // the context (or a group's Key) when there is no template.
        private View CreateView(DataTemplate template, object context)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(context, this);

            var content = template?.CreateContent();
            View view;
            if (content is ViewCell cell)
            {
                cell.BindingContext = context;
                view = cell.View;
            }
            else
            {
                view = content as View;
            }

            if (view == null)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, context is Syncfusion.DataSource.GroupResult ? "Key" : ".");
                view = label;
            }
            view.BindingContext = context;
            return view;
        }

        private int LineCount => rows.RowDefinitions.Count;

        private int AddLine()
        {
            rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            return LineCount - 1;
        }

        private static void SetSize(View view, double size)
        {
            if (size > 0)
                view.HeightRequest = size;
        }

        private void Place(View view, int line, int position)
        {
            Grid.SetRow(view, line);
            Grid.SetColumn(view, position);
            rows.Children.Add(view);
        }
    }
}
