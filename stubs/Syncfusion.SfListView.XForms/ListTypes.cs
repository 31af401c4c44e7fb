// Stand-in for the small types of Syncfusion's SfListView (Syncfusion.SfListView.XForms):
// the tap arguments, the fit and orientation options and the grid layout manager.
using System;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    // The TapCommand parameter: ItemData is the tapped row's item.
    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    // None: every row is ItemSize high. Height: a row takes the height its content asks for.
    public enum AutoFitMode
    {
        None,
        Height
    }

    public enum Orientation
    {
        Vertical
    }

    // Base of the layout managers; SfListView rebuilds its rows when a layout property changes.
    public abstract class LayoutBase : BindableObject
    {
    }

    // Rows placed in SpanCount columns.
    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 1);

        public int SpanCount
        {
            get { return (int)GetValue(SpanCountProperty); }
            set { SetValue(SpanCountProperty, value); }
        }
    }
}
