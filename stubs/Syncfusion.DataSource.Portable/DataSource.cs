// Stand-in for Syncfusion's DataSource (Syncfusion.DataSource.Portable): holds the group
// descriptors of an SfListView and splits its items into groups by them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        // SfListView rebuilds its rows when this collection changes.
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        // Groups the items by the first group descriptor. Groups keep the order in which their
        // key first appears, and items keep their order inside a group.
        public List<GroupResult> Group(IEnumerable items)
        {
            var groups = new List<GroupResult>();
            if (items == null || GroupDescriptors.Count == 0)
                return groups;

            var descriptor = GroupDescriptors[0];
            var byKey = new Dictionary<object, GroupResult>();
            GroupResult nullGroup = null;
            foreach (var item in items)
            {
                var key = descriptor.GetKey(item);
                GroupResult group;
                if (key == null)
                    group = nullGroup;
                else
                    byKey.TryGetValue(key, out group);

                if (group == null)
                {
                    group = new GroupResult(key);
                    groups.Add(group);
                    if (key == null)
                        nullGroup = group;
                    else
                        byKey[key] = group;
                }
                group.Items.Add(item);
            }
            return groups;
        }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }

        public Func<object, object> KeySelector { get; set; }

        // The key is KeySelector's result, or else the value of the property named PropertyName.
        public object GetKey(object item)
        {
            if (KeySelector != null)
                return KeySelector(item);
            if (item == null || string.IsNullOrEmpty(PropertyName))
                return null;
            var property = item.GetType().GetProperties().FirstOrDefault(p => p.Name == PropertyName);
            return property == null ? null : property.GetValue(item);
        }
    }

    // One group: the binding context of a group header (bind to Key, or Items).
    public class GroupResult
    {
        public GroupResult(object key)
        {
            Key = key;
        }

        public object Key { get; }

        public List<object> Items { get; } = new List<object>();
    }
}
