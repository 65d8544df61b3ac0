// Stand-in for the Android Support v7 libraries (AppCompat: Android.Support.V7.App; RecyclerView and
// Toolbar: Android.Support.V7.Widget): an activity with a support action bar, the AppCompat alert
// dialog (printed when shown), and the recycler view's adapter, view holder, layout manager and scroll
// listener types. Nothing is laid out or scrolled.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        /// <summary>Nothing is drawn.</summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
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
    }

    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        public RecyclerView(Context context) : base(context) { }

        /// <summary>No adapter is set on a list here.</summary>
        public Adapter GetAdapter() { return null; }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter() { }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }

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
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            public virtual bool SupportsPredictiveItemAnimations() { return false; }
        }
    }

    /// <summary>A vertical list; nothing is laid out here and no list takes the manager, so no item is visible.</summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }

        public int FindFirstVisibleItemPosition() { return RecyclerView.NoPosition; }
    }
}
