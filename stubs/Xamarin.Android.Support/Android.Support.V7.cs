// Stand-in for the Android Support v7 libraries (AppCompat: Android.Support.V7.App; RecyclerView and
// Toolbar: Android.Support.V7.Widget): an activity with a support action bar, the AppCompat alert
// dialog (printed when shown), and a recycler view holding its adapter, layout manager and scroll
// listeners. Nothing is laid out.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public string Title { get; set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUpEnabled = showHomeAsUp; }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity() { }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(); }
    }

    /// <summary>The AppCompat alert dialog is the platform's one here.</summary>
    public class AlertDialog : Android.App.AlertDialog
    {
        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public string Title { get; set; }
    }

    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        private readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        private Adapter adapter;

        public RecyclerView(Context context) : base(context) { }

        public LayoutManager GetLayoutManager() { return layoutManager; }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
                layout.RecyclerView = this;
        }

        private LayoutManager layoutManager;

        public Adapter GetAdapter() { return adapter; }

        public void SetAdapter(Adapter adapter) { this.adapter = adapter; }

        public void AddOnScrollListener(OnScrollListener listener) { scrollListeners.Add(listener); }

        /// <summary>Tells the scroll listeners the list moved by (dx, dy), as a scroll does.</summary>
        public void ScrollBy(int x, int y)
        {
            foreach (var listener in scrollListeners.ToArray())
                listener.OnScrolled(this, x, y);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter() { }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public bool HasStableIds { get; set; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) { return 0; }

            public virtual long GetItemId(int position) { return NoPosition; }

            public virtual void OnViewRecycled(Java.Lang.Object holder) { }

            /// <summary>The number of changes the adapter reported since it was made.</summary>
            public int Changes { get; private set; }

            public void NotifyDataSetChanged() { Changes++; }
            public void NotifyItemMoved(int fromPosition, int toPosition) { Changes++; }
            public void NotifyItemRangeInserted(int positionStart, int itemCount) { Changes++; }
            public void NotifyItemRangeChanged(int positionStart, int itemCount) { Changes++; }
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) { Changes++; }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }

            public virtual bool SupportsPredictiveItemAnimations() { return false; }
        }
    }

    /// <summary>A vertical list; nothing is laid out or scrolled, so the first item is the first visible one.</summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }

        public int FindFirstVisibleItemPosition()
        {
            var adapter = RecyclerView?.GetAdapter();
            return adapter != null && adapter.ItemCount > 0 ? 0 : RecyclerView.NoPosition;
        }
    }
}
