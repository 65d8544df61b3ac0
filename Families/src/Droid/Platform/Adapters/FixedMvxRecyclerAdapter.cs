/*
 * Translates each collection change event into the matching item-range RecyclerView notification,
 * so the list updates only the inserted, moved, changed or removed rows instead of redrawing
 * everything. Every index passes through GetViewPosition before it reaches the base adapter, and a
 * Reset falls back to the parameterless full refresh.
 */
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Android.Runtime;
using System.Collections.Specialized;
using System;

namespace Families.Droid.Platform.Adapters
{
    /// <summary>
    /// Recycler adapter that maps collection changes onto item-range notifications.
    /// </summary>
    public class FixedMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        public FixedMvxRecyclerAdapter()
        {
        }

        public FixedMvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        /// <summary>
        /// The Android runtime uses this constructor when it wraps an existing Java-side object,
        /// handing the handle and its ownership to the base class.
        /// </summary>
        public FixedMvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // The indices are positions in the source and are used as such.
                        NotifyItemRangeInserted(GetViewPosition(e.NewStartingIndex), e.NewItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // A Move covers NewItems.Count consecutive items, each shifted by the same
                        // offset.
                        for (int i = 0; i < e.NewItems.Count; i++)
                            NotifyItemMoved(GetViewPosition(e.OldStartingIndex + i), GetViewPosition(e.NewStartingIndex + i));
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        NotifyItemRangeChanged(GetViewPosition(e.NewStartingIndex), e.NewItems.Count);
                        break;
                    // Remove events carry their data in OldStartingIndex and OldItems, so the
                    // range comes from the old fields. For example, removing 2 items at index 5
                    // reports positions 5 and 6 as gone.
                    case NotifyCollectionChangedAction.Remove:
                        NotifyItemRangeRemoved(GetViewPosition(e.OldStartingIndex), e.OldItems.Count);
                        break;
                    // A Reset carries no indices or item lists, so only a full data-set refresh
                    // can describe it.
                    case NotifyCollectionChangedAction.Reset:
                        NotifyDataSetChanged();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the index unchanged, so an Add at source index 3 inserts at adapter position 3.
        /// </summary>
        private int GetViewPosition(int position)
        {
            return position;
        }
    }
}
