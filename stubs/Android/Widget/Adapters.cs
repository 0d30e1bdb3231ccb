// Stand-in for Android.Widget's adapters and adapter views: rows come from the adapter's GetView when the host looks at them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual int ViewTypeCount => 1;

        public virtual int GetItemViewType(int position) => 0;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Rows of text in a one-TextView item layout (the framework's simple item layouts, or the app's).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly List<string> items;
        int dropDownResource;

        public ArrayAdapter(Context context, int resource, IList<string> objects)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            items = objects.ToList();
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) => new ArrayAdapter(context, textViewResId, context.Resources.GetStringArray(textArrayResId));

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => items[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position, convertView, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(dropDownResource, position, convertView, parent);

        View Row(int layout, int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            // When the inflated row is not itself a TextView, this stub looks up its Text1 child.
            // Android's ArrayAdapter, built without a field id, throws in that case instead.
            var text = view as TextView ?? view.FindViewById<TextView>(Resource.Id.Text1);
            text.Text = items[position];
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        List<View> rows = new List<View>();
        bool dirty;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        internal abstract IAdapter RawAdapter { get; }

        internal void AdapterChanged(IAdapter old, IAdapter adapter)
        {
            if (old is BaseAdapter o)
            {
                o.Changed -= MarkDirty;
            }
            if (adapter is BaseAdapter b)
            {
                b.Changed += MarkDirty;
            }
            MarkDirty();
        }

        void MarkDirty() => dirty = true;

        /// <summary>The rows the adapter gives now (each row view is handed back as convertView next time).</summary>
        internal IReadOnlyList<View> Rows
        {
            get
            {
                // Every item gets a row view here, and all of them are built again after each
                // change. Android's ListView and GridView call GetView only for the rows on
                // screen, as they scroll into view.
                if (dirty)
                {
                    dirty = false;
                    var adapter = RawAdapter;
                    var fresh = new List<View>();
                    for (var i = 0; i < (adapter?.Count ?? 0); i++)
                    {
                        var old = i < rows.Count ? rows[i] : null;
                        if (old != null)
                        {
                            old.Parent = null;
                        }
                        var row = adapter.GetView(i, old, this);
                        row.Parent = this;
                        fresh.Add(row);
                    }
                    rows = fresh;
                }
                return rows;
            }
        }

        internal override IEnumerable<View> ShownChildren => Children.Concat(Rows);

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            // Only the position reaches the handler, and the view and id arguments are dropped.
            // Android's ItemClickEventArgs also carries the parent, the view and the id.
            ItemClick(this, new ItemClickEventArgs(position));
            return true;
        }

        internal void ReportSelection(int position)
        {
            var view = position < Rows.Count ? Rows[position] : null;
            var id = RawAdapter?.GetItemId(position) ?? position;
            OnItemSelectedListener?.OnItemSelected(this, view, position, id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public interface IOnItemSelectedListener : IJavaObject
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);

            void OnNothingSelected(AdapterView parent);
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                var old = adapter;
                adapter = value;
                AdapterChanged(old, value);
            }
        }

        internal override IAdapter RawAdapter => adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ListView : AbsListView
    {
        readonly List<View> footers = new List<View>();

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        public ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Footers are kept apart from the adapter and shown after the rows. Android instead wraps
        /// the adapter, so footers count among its items.
        /// </summary>
        public void AddFooterView(View v)
        {
            v.Parent = this;
            footers.Add(v);
        }

        internal override IEnumerable<View> ShownChildren => base.ShownChildren.Concat(footers);
    }

    public enum StretchMode
    {
        ColumnWidth = 2,
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual int NumColumns { get; set; }

        public virtual StretchMode StretchMode { get; set; }

        /// <summary>
        /// Gravity and the two spacing setters below are ignored here. On Android they shape the
        /// grid's layout.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
        }

        public virtual void SetHorizontalSpacing(int horizontalSpacing)
        {
        }

        public virtual void SetVerticalSpacing(int verticalSpacing)
        {
        }
    }

    /// <summary>Reports its selection to the listener after layout, as Android does (also the first one).</summary>
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        int reported = -1;

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int SelectedItemPosition { get; private set; }

        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                SelectedItemPosition = 0;
                Layout();
            }
        }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            Layout();
        }

        void Layout() => Host.Host.Post(() =>
        {
            if (Adapter != null && SelectedItemPosition < Adapter.Count && SelectedItemPosition != reported)
            {
                reported = SelectedItemPosition;
                ReportSelection(SelectedItemPosition);
            }
        });
    }
}
