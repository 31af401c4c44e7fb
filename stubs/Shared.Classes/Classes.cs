// Stand-in for the outside grid framework (Shared.Classes) that ViewFilterPopup.GridFilters.cs calls:
// DataGrid<T> holds the page's filter inputs; VariableStack is a stack of filter inputs filled from
// FilterObjects; ViewBind ties an input to its field, its value and a command; the View helpers
// read inputs, their tags and their parents.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Shared.Classes
{
    public enum ViewType { List, SingleEditPage, MultipleEditPage }

    public enum OperationOption { Equal, In }

    /// <summary>A row kind of the grid: an activity.</summary>
    public class Actions
    {
    }

    public class FilterObject
    {
        public string PropertyName { get; set; }
        public string FieldName { get; set; }
        public string Operation { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public string LabelName { get; set; }
        public OperationOption OperationOption { get; set; }
        public string DataType { get; set; }
        public string Name { get; set; }
        public List<FilterObject> FilterChildren { get; set; } = new List<FilterObject>();
    }

    /// <summary>A group of filter choices, with the grid input it stands for.</summary>
    public class FilterOption : FilterObject
    {
        [JsonIgnore]
        public ViewBind View { get; set; }
    }

    public class ViewBind
    {
        private object value;

        public ICommand Command { get; set; }
        public string FilterField { get; set; }
        public string FilterDataType { get; set; }
        public object Id { get; set; }
        /// <summary>The value given, else the bound view's value.</summary>
        public object Value { get => value ?? View?.ValueOfView(); set => this.value = value; }
        public View View { get; set; }
    }

    /// <summary>Named values that raise PropertyChanged with the name when set.</summary>
    public class ObservableUpdateObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public object this[string name] => values.TryGetValue(name, out var value) ? value : null;

        public void SetValue(string name, object value)
        {
            values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class VariableGrid : Grid { }

    public class TouchableView : ContentView { }

    public class ActionButtonView : Button { }

    public static class PluginService
    {
        public static T DeepCopy<T>(T value)
        {
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, settings), settings);
        }
    }

    /// <summary>A grid of rows of T, with the page's filter inputs bound to their fields.</summary>
    public class DataGrid<T> : StackLayout
    {
        public ViewType ViewType { get; set; }
        public List<ViewBind> viewsWithBindings { get; } = new List<ViewBind>();

        public ViewBind GetViewForFilterField(string field) => viewsWithBindings.FirstOrDefault(x => x.FilterField == field);

        /// <summary>Runs action on each filter input.</summary>
        public void Action(Action<View> action)
        {
            foreach (var bind in viewsWithBindings)
                action(bind.View);
        }
    }

    /// <summary>
    /// A stack of filter inputs, one per field of the FilterObjects given, each showing the
    /// filter's value.
    /// </summary>
    public class VariableStack : StackLayout
    {
        public void Build() => Children.Clear();

        public void Rebuild() => Build();

        public bool IsCompletelyNotLoaded() => Children.Count == 0;

        public void AddValues(List<FilterObject> values) => SetValuesForAll(values);

        public void SetValuesForAll(List<FilterObject> values)
        {
            foreach (var filter in values)
            {
                var field = filter.PropertyName ?? filter.FieldName;
                if (field == null)
                    continue;
                var entry = ChildrenFromPath(field)?[0] as Entry;
                if (entry == null)
                {
                    entry = new Entry { Placeholder = filter.LabelName ?? field };
                    entry.Tag = field;
                    entry.FilterField = field;
                    entry.FilterDataType = filter.DataType;
                    Children.Add(entry);
                }
                entry.Text = filter.Value?.ToString();
            }
        }

        public List<View> ChildrenFromPath(string path)
        {
            var found = Children.Where(x => x.FilterField == path).ToList();
            return found.Count > 0 ? found : null;
        }
    }

    public static class ViewExtensions
    {
        private static readonly BindableProperty TagProperty = BindableProperty.CreateAttached("Tag", typeof(object), typeof(ViewExtensions), null);
        private static readonly BindableProperty FilterFieldProperty = BindableProperty.CreateAttached("FilterField", typeof(string), typeof(ViewExtensions), null);
        private static readonly BindableProperty FilterDataTypeProperty = BindableProperty.CreateAttached("FilterDataType", typeof(string), typeof(ViewExtensions), null);

        extension(View view)
        {
            public object Tag { get => view.GetValue(TagProperty); set => view.SetValue(TagProperty, value); }
            public string FilterField { get => (string)view.GetValue(FilterFieldProperty); set => view.SetValue(FilterFieldProperty, value); }
            public string FilterDataType { get => (string)view.GetValue(FilterDataTypeProperty); set => view.SetValue(FilterDataTypeProperty, value); }
        }

        /// <summary>The nearest parent view tagged tag, or null.</summary>
        public static View GetParent(this View view, string tag)
        {
            for (var parent = view.Parent as View; parent != null; parent = parent.Parent as View)
                if (Equals(parent.Tag, tag))
                    return parent;
            return null;
        }

        public static List<View> ChildrenTagged(this View view, string tag) =>
            view.GetChildren(true).Where(x => Equals(x.Tag, tag)).ToList();

        /// <summary>An input's value: a switch's state, else its text.</summary>
        public static object ValueOfView(this View view, bool trim = true)
        {
            switch (view)
            {
                case Switch toggle: return toggle.IsToggled;
                case InputView input: return trim ? input.Text?.Trim() : input.Text;
                case Label label: return label.Text;
                default: return null;
            }
        }

        public static object GetValue(this View view, bool trim) => view.ValueOfView(trim);

        /// <summary>A choice input's choices ("field§type§text§value"), from its tag.</summary>
        public static string[] GetChoices(this View view) => (view.Tag?.ToString() ?? "").Split('|');

        public static object GetPropertyIfItExists<TView>(this TView view, Func<TView, object> property) where TView : View =>
            view == null ? null : property(view);

        public static T GetPropertySafelyIfExists<T>(this View view, string name) =>
            view.GetType().GetProperty(name)?.GetValue(view) is T value ? value : default(T);

        public static bool HasChildren(this View view) => view.GetChildren(false).Any();

        public static IEnumerable<View> GetChildren(this View view, bool deep) =>
            view is Layout<View> layout
                ? layout.Children.SelectMany(x => deep ? new[] { x }.Concat(x.GetChildren(true)) : new[] { x })
                : view is ContentView content && content.Content != null ? new[] { content.Content } : Enumerable.Empty<View>();

        public static List<T> GetChildrenSafely<T>(this View view) => view.GetChildren(false).OfType<T>().ToList();

        public static string ToStringOrEmpty(this object value) => value?.ToString() ?? "";

        public static DateTime GetDateWithoutSeconds(this DateTime date) => new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0, date.Kind);
    }
}
