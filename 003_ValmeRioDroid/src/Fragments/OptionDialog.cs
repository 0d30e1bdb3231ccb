/*
 * Shows a list of text options in a dialog and reports which one the user tapped. The constructors
 * copy the given strings into the dialog's own list. OnCreate then inflates the layout, attaches
 * an adapter that reads that list by position, and wires a row tap to OnItemSelected followed by
 * dismissal. The nested adapter and view holder read the owner's list and context, so the rows
 * follow mOptions.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ValmeRio.Droid.Fragments
{
    [Activity(Label = "Options")]
    public class OptionDialog : Dialog
    {
        Context mContext;
        ListView mListView;
        ListAdapter mAdapter;
        /// <summary>
        /// Filled only in the constructors. AddRange copies the elements, so later changes to the
        /// caller's list do not reach the dialog, and a null argument leaves it empty with zero
        /// rows.
        /// </summary>
        List<string> mOptions = new List<string>();

        /// <summary>
        /// Receives the zero-based row index, which is also the index into the options passed in;
        /// for options A, B, C, a tap on B passes 1.
        /// </summary>
        public Action<int> OnItemSelected { get; set; }

        public OptionDialog(Context context, List<string> options) : base(context)
        {
            mContext = context;
            if (options != null)
                mOptions.AddRange(options);
        }

        public OptionDialog(Context context, int theme, List<string> options) : base(context, theme)
        {
            mContext = context;
            if (options != null)
                mOptions.AddRange(options);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.From(mContext).Inflate(Resource.Layout.OptionDialog, null);

            SetContentView(view);

            mListView = view.FindViewById<ListView>(Resource.Id.options);

            mListView.Adapter = mAdapter = new ListAdapter(this);
            // The callback runs before Dismiss, and a tap with no callback set still dismisses the
            // dialog.
            mListView.ItemClick += (s, e) =>
            {
                OnItemSelected?.Invoke(e.Position);
                this.Dismiss();
            };
        }

        class ListAdapter : BaseAdapter
        {
            OptionDialog mOwner;

            public ListAdapter(OptionDialog owner)
            {
                mOwner = owner;
            }

            public override int Count
            {
                get { return mOwner.mOptions.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                TextCellViewHolder holder = null;

                // A recycled row already carries its holder in Tag, so only new rows are inflated
                // and searched. Inflating with attachToRoot false takes the list's layout params
                // without adding the row to the list.
                if (convertView == null)
                {
                    convertView = LayoutInflater.From(mOwner.mContext).Inflate(Resource.Layout.TextViewCell, parent, false);
                    holder = new TextCellViewHolder(convertView);
                    convertView.Tag = holder;
                }
                else
                {
                    holder = convertView.Tag as TextCellViewHolder;
                }

                holder.TextField.Text = mOwner.mOptions[position];

                return convertView;
            }
        }

        /// <summary>
        /// Extends Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        class TextCellViewHolder : Java.Lang.Object
        {
            public TextView TextField { get; private set; }

            public TextCellViewHolder(View view)
            {
                TextField = view.FindViewById<TextView>(Resource.Id.textView);
            }
        }
    }
}
