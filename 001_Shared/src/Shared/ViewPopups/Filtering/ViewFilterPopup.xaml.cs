/*
 * Shows a popup page for choosing sort and filter options, passing the lists, current selections,
 * limits and apply callback to a view model that becomes its binding context.
 */
using System.Collections.Generic;
using Rg.Plugins.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Shared.WebApi.Objects;

namespace Shared.ViewPopups.Filtering {
   public partial class ViewFilterPopup : Rg.Plugins.Popup.Pages.PopupPage {
      public ViewFilterPopup(
            string title, 
            List<ItemBrowseFilter> filters, List<ItemBrowseSort> sorts, 
            List<ItemBrowseFilter> currentFilters, ItemBrowseSort currentSort, 
            string currentFilterText, 
            ItemBrowseFilter defaultFilter,
            int maximumFilters, bool showTextFilter, OnViewFilterPopupAppliedHandler onFilterApplied) {
         InitializeComponent();

         // A null or empty title is replaced by a fixed heading before it reaches the view model.
         if (string.IsNullOrEmpty(title)) {
            title = "SORT/FILTER OPTIONS";
         }

         var viewModel=new ViewFilterPopupViewModel(title, filters, sorts, currentFilters, currentSort, currentFilterText, defaultFilter, maximumFilters, showTextFilter, onFilterApplied);
         // The XAML bindings resolve against this view model.
         this.BindingContext = viewModel;
      }
   } // End of class
} // End of namespace
