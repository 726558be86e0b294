/*
 * Event argument types for component events: a single focused object, a ComponentItemList of
 * selected items, or the names of selected components alongside their ComponentItem entries. Each
 * constructor stores its values behind private setters, so handlers can read them but not replace
 * them.
 */
using DevExpress.XtraBars;
using ReplayManagerExplorer.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI
{
    public class FocusedComponentEventArgs : EventArgs
    {
        public FocusedComponentEventArgs(object item)
        {
            Item = item;
        }

        public Object Item { get; private set; }
    }

    public class SelectedComponentObjectEventArgs : EventArgs
    {
        public SelectedComponentObjectEventArgs(ComponentItemList items)
        {
            ItemList = items;
        }

        public ComponentItemList ItemList { get; private set; }
    }

    public class SelectedComponentNameEventArgs : EventArgs
    {
        public SelectedComponentNameEventArgs(IEnumerable<string> items, IEnumerable<ComponentItem> components)
        {
            // Both sequences are stored as given; nothing here checks that they match in length or
            // order.
            Items = items;
            Components = components;
        }

        public IEnumerable<string> Items { get; private set; }
        public IEnumerable<ComponentItem> Components { get; private set; }
    }
}
