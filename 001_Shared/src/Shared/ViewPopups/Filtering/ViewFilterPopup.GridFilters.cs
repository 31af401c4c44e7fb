/*
 * Builds a filter popup over a data grid and fills its `main` stack from a list of filters. The
 * constructor keeps the caller's list, rearranges a deep copy for display, builds `main` from it
 * and, on edit pages, adds an ActivityType filter taken from the grid's own view. GetValues
 * collects a ViewBind for each value-bearing view in the grid, first from the top-level views and
 * then recursively from their enabled, visible children. GetFilterRows picks the rows of `main`
 * made only of TouchableView children, and GetViewForFilter resolves a filter's property path to a
 * view, building `main` first if it has not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Shared.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.ViewPopups.Filtering
{
    public partial class ViewFilterPopup : PopupPage
    {
        DataGrid<Actions> mainView;
        /// <summary>
        /// The caller's list; the constructor reads it and does not reorder it.
        /// </summary>
        List<FilterObject> filters;
        /// <summary>
        /// Deep copy of `filters` that the constructor may reorder before it is shown.
        /// </summary>
        List<FilterObject> uiFilters;
        public ViewFilterPopup(DataGrid<Actions> mainView, List<FilterObject> filters)
        {
            InitializeComponent();
            this.mainView = mainView;
            this.filters = filters;
            uiFilters = PluginService.DeepCopy(filters);
            main.Build();
            main.SetValuesForAll(uiFilters);
            // `filters` is applied after `uiFilters`, so its values are the last ones set on
            // `main`.
            main.SetValuesForAll(filters);

            var childs = GetFilterRows(main).ToList();

            bool updated = false;
            // Iterates a snapshot because the body removes and reinserts entries in uiFilters.
            foreach (var filter in uiFilters.ToList())
            {
                var isFilterOption = filter is FilterOption;
                if (isFilterOption)
                {
                    foreach (FilterOption option in filter.FilterChildren)
                    {
                        var movetoFirst = option;
                        var indexof = uiFilters.IndexOf(filter);
                        // Moves this FilterOption up one place at a time while the entry just
                        // above it is a FilterOption holding a child with the same Name. With
                        // [A(x), B(x)], B moves to index 0, giving [B, A], and the loop stops at
                        // index 0. With [A(x), B(y), C(x)], C stays put because B has no child
                        // named x.
                        while (true)
                        {
                            if (indexof != 0)
                            {
                                var previous = uiFilters[indexof - 1] as FilterOption;
                                if (previous != null)
                                {
                                    if (previous.FilterChildren.Any(c => c.Name == movetoFirst.Name))
                                    {
                                        uiFilters.RemoveAt(indexof);
                                        uiFilters.Insert(indexof - 1, filter);
                                        indexof = indexof - 1;
                                        updated = true;
                                    }
                                    else
                                        break;
                                }
                                else
                                    break;
                            }
                            else
                                break;
                        }
                    }

                }
            }

            // `main` is rebuilt only when the order changed, using the reordered list.
            if (updated)
            {
                main.Build();
                main.SetValuesForAll(uiFilters);
            }

            foreach (var filter in filters)
            {
                switch (filter.OperationOption)
                {
                    case OperationOption.In:
                        // When `main` has not loaded, this call builds it and adds this filter's
                        // values.
                        var view = GetViewForFilter(main, new List<FilterObject> { filter });
                        break;
                }
            }

            // Edit pages only: makes sure an ActivityType filter is applied, deriving one when the
            // list has none.
            if (this.mainView.ViewType == ViewType.SingleEditPage || this.mainView.ViewType == ViewType.MultipleEditPage)
            {
                var fieldName = "ActivityType";
                var labelname = "Type";

                var filter = filters.FirstOrDefault(f => f.PropertyName == fieldName);
                if (filter == null)
                {
                    // The grid is asked first. Otherwise any FilterOption with a child whose
                    // PropertyName is ActivityType supplies its View, and when several match the
                    // last one found wins.
                    var originalView = mainView.GetViewForFilterField(fieldName);
                    if (originalView == null)
                        foreach (var _filter in filters)
                        {
                            if (_filter is FilterOption)
                            {
                                var optFilter = _filter as FilterOption;
                                foreach (FilterObject child in optFilter.FilterChildren)
                                {
                                    if (child.PropertyName == fieldName)
                                    {
                                        originalView = optFilter.View;
                                    }
                                }
                            }
                        }
                    if (originalView != null)
                    {
                        // The label stays "Type" unless an ancestor tagged Choose exists, in which
                        // case the value of its first TypeLabel-tagged child is used.
                        var choose = originalView.View.GetParent("Choose");
                        if (choose != null)
                        {
                            labelname = choose.ChildrenTagged("TypeLabel")[0].ValueOfView(false).ToString();
                        }
                        // The new filter copies the source view's field, value and data type, with
                        // "=" and In.
                        filter = new FilterObject { PropertyName = originalView.FilterField, Operation = "=", Type = "Single", Value = originalView.Value, LabelName = labelname, OperationOption = OperationOption.In, DataType = originalView.FilterDataType.ToString() };
                    }
                }

                if (filter != null)
                {
                    // Only this one filter is applied, on top of the values already set.
                    main.SetValuesForAll(new List<FilterObject> { filter });
                }
            }
        }

        /// <summary>
        /// Returns the grid's viewsWithBindings, or an empty list if reading it throws.
        /// </summary>
        List<ViewBind> GetFilterViews(DataGrid<Actions> dataGrid)
        {
            List<ViewBind> views = new List<ViewBind>();
            try
            {
                return dataGrid.viewsWithBindings;
            }
            catch (Exception)
            {

            }
            return views;
        }

        /// <summary>
        /// Runs two passes over the grid's views with mainView.Action. The first applies setAction
        /// to each top-level view, and the second descends through their children, applying
        /// setAction to each child it keeps.
        /// </summary>
        public List<ViewBind> GetValues()
        {
            List<ViewBind> values = new List<ViewBind>();
            Action<Xamarin.Forms.View> setAction = (view) =>
            {
                // Touchables, images and action buttons carry no filter value.
                if (view is TouchableView || view is Image || view is ActionButtonView || view is ActionButtonView)
                {
                    return;
                }

                if (view is VariableGrid vGrid)
                {


                    // A VariableGrid is added at most once; an existing entry whose Value or View
                    // is the same grid blocks it.
                    if (values.Any(a=>a.Value == vGrid || a.View == vGrid))
                    {
                        return;
                    }
                }

                if (view != null)
                {
                    // Disabled or hidden views are skipped. A view whose property reads as
                    // non-bool is still processed.
                    if (view.GetPropertyIfItExists(v => v.IsEnabled) is bool b && !b)
                        return;
                    if (view.GetPropertyIfItExists(v => v.IsVisible) is bool vb && !vb)
                        return;

                    var id = view.ValueOfView();
                    // A bool value means a choice view. Each choice is split on '§': part 0 is the
                    // field, part 1 the data type and part 3 the value, so "Status§string§x§Open"
                    // gives field Status and value Open. Ids count up from 0.
                    if (id is bool)
                    {
                        string[] choices = view.GetChoices();
                        var index = 0;
                        foreach (var ch in choices)
                        {
                            var parts = ch.Split('§');
                            // The command writes its argument to the property named by the view's
                            // Tag on its ObservableUpdateObject binding context.
                            values.Add(new ViewBind { Command = new Command(x => ((ObservableUpdateObject)view.BindingContext).SetValue(view.Tag.ToStringOrEmpty(), x)), FilterField = parts[0], FilterDataType = parts[1], Id = index++, Value = parts[3].ToStringOrEmpty(), View = view });
                        }
                        return;
                    }
                    else
                    {
                        // Any other view counts only if it exposes a non-null ID. A DateTime ID is
                        // stored with its seconds removed.
                        var viewId = view.GetPropertySafelyIfExists<object>("ID");
                        if (viewId != null)
                        {
                            var boundId = viewId;
                            if (viewId is DateTime) boundId = ((DateTime)boundId).GetDateWithoutSeconds();
                            values.Add(new ViewBind { Command = new Command(x => ((ObservableUpdateObject)view.BindingContext).SetValue(view.Tag.ToStringOrEmpty(), x)), FilterField = view.FilterField, FilterDataType = view.FilterDataType, Id = boundId, Value = view.GetValue(false), View = view });
                        }
                    }
                }
            };
            mainView.Action(view =>
            {
                setAction(view);
            });
            // Declared as null first so the lambda below can call itself recursively.
            Action<Xamarin.Forms.View> loopAction = null;
            loopAction = (view) =>
            {
                // An exception anywhere in a subtree ends that branch silently; values added
                // before it are kept.
                try
                {
                    if (view != null)
                    {
                        if (view.GetPropertyIfItExists(v => v.IsEnabled) is bool b && !b)
                            return;
                        if (view.GetPropertyIfItExists(v => v.IsVisible) is bool vb && !vb)
                            return;

                        if (view.HasChildren())
                        {

                            foreach (View child in view.GetChildren(false))
                            {
                                if (child?.GetPropertyIfItExists(v => v.IsEnabled) is bool childEnabled && !childEnabled)
                                    continue;
                                if (child?.GetPropertyIfItExists(v => v.IsVisible) is bool childVisible && !childVisible)
                                    continue;

                                // A Frame bound to an ObservableUpdateObject is skipped together
                                // with its whole subtree.
                                if (child is Frame frame && frame.BindingContext is ObservableUpdateObject)
                                    continue;

                                setAction(child);
                                loopAction(child);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            };
            mainView.Action(view =>
            {
                loopAction(view);
            });
            return values;
        }

        /// <summary>
        /// Yields direct children of `main`, other than image and action buttons, whose child views
        /// are all TouchableView. A view with an empty child list also passes, since 0 equals 0; a
        /// null list does not.
        /// </summary>
        private IEnumerable<View> GetFilterRows(VariableStack main)
        {
            foreach (View view in main.Children)
            {
                if (!(view is ImageButton || view is ActionButtonView))
                {
                    var children = view.GetChildrenSafely<View>();
                    if (children != null)
                    {
                        if (children.Count == children.Where(c => c is TouchableView).Count())
                        {
                            if ((view is ViewFilterPopup) == false)
                                yield return view;
                        }
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// If `main` has not loaded, it is built, the values are added and null is returned.
        /// Otherwise the first filter whose PropertyName, or else FieldName, resolves through
        /// ChildrenFromPath returns the first view found.
        /// </summary>
        public View GetViewForFilter(VariableStack main, List<FilterObject> values, int tryCount = 0)
        {
            View views = null;
            try
            {
                tryCount++;
                if (main.IsCompletelyNotLoaded())
                {
                    main.Build();
                    main.AddValues(values);
                    return null;
                }
                else
                {
                    foreach (FilterObject filter in values)
                    {
                        var value = filter.PropertyName ?? filter.FieldName;
                        if (value != null)
                        {
                            var v = main.ChildrenFromPath(value);
                            if (v != null)
                            {
                                return v[0];
                            }
                        }
                        else
                        {
                            if (main.IsCompletelyNotLoaded())
                            {
                                // Retry budget for a filter with no name: with tryCount 1 and 3
                                // children, 1 / 12 + 1 gives 1, so one rebuild and recursive call
                                // follow, passing 2. With zero children the division throws, and
                                // the catch returns null.
                                var trialCount = tryCount / (4 * main.Children.Count) + 1;
                                if (trialCount++ < 2)
                                {
                                    main.Rebuild();
                                    main.AddValues(values);
                                    return GetViewForFilter(main, values, trialCount);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Null when no filter resolved or an exception was caught.
            return views;
        }
    }
}
