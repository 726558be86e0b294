/*
 * Wraps any object with a check state and an optional secondary object, and gathers these wrappers
 * in a list that can be filtered by check state. The shorter constructors all pass through to the
 * three-argument one, defaulting to Unchecked and a null SubItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI
{
    public class ComponentItem
    {
        public ComponentItem()
            : this(null, CheckState.Unchecked, null)
        { }

        public ComponentItem(object item, CheckState checkState, object subItem)
        {
            Item = item;
            SubItem = subItem;
            ItemCheckState = checkState;
        }

        public ComponentItem(object item, CheckState checkState)
            : this(item, checkState, null)
        { }

        public ComponentItem(object item)
            : this(item, CheckState.Unchecked, null)
        { }

        public object Item { get; set; }
        public object SubItem { get; set; }

        public CheckState ItemCheckState { get; set; }

    }

    public class ComponentItemList
    {
        public ComponentItemList(IEnumerable<ComponentItem> items)
        {
            // A null sequence gives an empty list rather than null, so Items can always be used;
            // otherwise the items are copied into a new list, so later additions to the source
            // sequence do not appear here.
            if (items == null)
                Items = new List<ComponentItem>();
            else
                Items = new List<ComponentItem>(items);
        }

        public ComponentItemList()
            : this(null)
        { }

        public List<ComponentItem> Items { get; private set; }

        public IEnumerable<ComponentItem> GetItemsMatchingCheckState(CheckState state)
        {
            // The filter runs lazily and reflects Items at enumeration time; for example, with
            // states Checked, Unchecked and Checked, asking for Checked yields the first and third
            // items.
            return Items.Where(item => item.ItemCheckState.Equals(state));
        }
    }
}
