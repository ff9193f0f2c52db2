// Stand-in for Mono.Android's list screens (ListActivity, ListView, ArrayAdapter) and the framework's own resource ids.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

namespace Android.Widget
{
    public interface IListAdapter
    {
        int Count { get; }
    }

    public class ArrayAdapter<T> : Java.Lang.Object, IListAdapter
    {
        readonly IList<T> items;

        /// <summary>
        /// The context and resource id are ignored; Android uses them to inflate each row's view.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) => items = objects;

        public int Count => items.Count;
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }
    }
}

namespace Android.App
{
    public class ListActivity : Activity
    {
        public Android.Widget.ListView ListView { get; private set; }

        public Android.Widget.IListAdapter ListAdapter
        {
            get => ListView?.Adapter;
            set => (ListView ??= new Android.Widget.ListView(this)).Adapter = value;
        }

        protected virtual void OnListItemClick(Android.Widget.ListView l, View v, int position, long id) { }

        /// <summary>
        /// The user taps the row at position.
        /// </summary>
        public void PerformListItemClick(int position) => OnListItemClick(ListView, null, position, position);
    }
}
