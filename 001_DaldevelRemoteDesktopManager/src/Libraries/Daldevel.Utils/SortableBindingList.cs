/*
 * A binding list that can be reordered in place by a comparison, with bound views told once, after
 * the whole reorder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Daldevel.Utils
{
    public class SortableBindingList<T> : BindingList<T>
    {
        public void Sort(Comparison<T> comparison)
        {
            var items = new List<T>(this);
            items.Sort(comparison);
            // Per-item events are turned off while the list is rebuilt, and the caller's setting
            // is put back before a single reset is raised.
            var raise = this.RaiseListChangedEvents;
            this.RaiseListChangedEvents = false;
            this.ClearItems();
            foreach (var item in items)
            {
                this.Add(item);
            }

            this.RaiseListChangedEvents = raise;
            this.ResetBindings();
        }

        public SortableBindingList()
        {
        }

        public SortableBindingList(IList<T> items)
            : base(items)
        {
        }
    }
}
