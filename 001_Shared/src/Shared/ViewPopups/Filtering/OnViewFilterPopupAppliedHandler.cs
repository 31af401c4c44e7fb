/*
 * Callback signature receiving the applied filter list, one sort choice and text.
 */
using System.Collections.Generic;
using Shared.WebApi.Objects;

namespace Shared.ViewPopups.Filtering
{
    public delegate void OnViewFilterPopupAppliedHandler(List<ItemBrowseFilter> filters, ItemBrowseSort sort, string text);
}
