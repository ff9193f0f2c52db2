// Stand-in for Mono.Android's Android.Views views (View, ViewGroup, SurfaceView, touches, gravity): each view keeps
// what is set on it; touches, clicks and drawing come from whoever dispatches them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Center = 17,
        Top = 48,
        Bottom = 80,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; private set; }

        /// <summary>
        /// Keeps only the action; the times, coordinates and meta state are dropped, unlike
        /// Android's MotionEvent.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent { Action = action };
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public Drawable Background { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool IsDirty { get; private set; }

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler Click;

        public void SetBackground(Drawable background) => Background = background;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// Schedules no redraw as Android does; the flag stays set until someone calls Draw.
        /// </summary>
        public void Invalidate() => IsDirty = true;

        public void Draw(Canvas canvas)
        {
            IsDirty = false;
            OnDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>
        /// A touch goes to the Touch handlers, which take it unless they clear Handled.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Only the Touch handlers are reached; Android would fall back to OnTouchEvent and, in
            // a view group, to the children.
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return Touch != null && args.Handled;
        }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) => children.Add(child);

        public View GetChildAt(int index) => children[index];
    }

    public interface ISurfaceHolder
    {
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }

        public ISurfaceHolder Holder { get; } = new SurfaceHolder();

        class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
        }
    }
}
