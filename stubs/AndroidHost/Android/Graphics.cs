// Stand-in for Mono.Android's Android.Graphics (colours, paints, typefaces, a canvas that keeps what is drawn on it)
// and Android.Graphics.Drawables with its oval shape.
using System;
using System.Collections.Generic;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public static Color White => new Color(-1);
        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;

        /// <summary>
        /// "#RRGGBB" (opaque) or "#AARRGGBB".
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            // Everything after the first character is read as hex, unlike Android, which also
            // accepts colour names such as red.
            var value = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
    }

    public class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; private set; }

        /// <summary>
        /// The family argument is ignored and only the style is kept, whereas Android derives the
        /// new typeface from the given family.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style };
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; private set; }

        public void SetARGB(int a, int r, int g, int b) => Color = new Color(a << 24 | r << 16 | g << 8 | b);
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        int dx, dy;

        public List<(Rect Oval, Color Color)> Ovals { get; } = new List<(Rect, Color)>();

        public void Translate(int x, int y)
        {
            dx += x;
            dy += y;
        }

        /// <summary>
        /// Records the translated oval and the paint's colour instead of drawing pixels as
        /// Android's canvas does.
        /// </summary>
        public void DrawOval(Rect oval, Paint paint) => Ovals.Add((new Rect(oval.Left + dx, oval.Top + dy, oval.Right + dx, oval.Bottom + dy), paint.Color));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect(0, 0, 0, 0);

        public virtual void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        /// <summary>
        /// An empty body, whereas Android's Drawable.Draw is abstract; a GradientDrawable therefore
        /// draws nothing here.
        /// </summary>
        public virtual void Draw(Canvas canvas) { }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public Color Color { get; private set; }

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetColor(Color argb) => Color = argb;
    }

    /// <summary>
    /// Draws its shape, sized to its bounds, at its bounds.
    /// </summary>
    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shape shape) => Shape = shape;

        public Shape Shape { get; }
        public Paint Paint { get; } = new Paint();

        public override void SetBounds(int left, int top, int right, int bottom)
        {
            base.SetBounds(left, top, right, bottom);
            Shape.Resize(right - left, bottom - top);
        }

        public override void Draw(Canvas canvas)
        {
            canvas.Translate(Bounds.Left, Bounds.Top);
            Shape.Draw(canvas, Paint);
            canvas.Translate(-Bounds.Left, -Bounds.Top);
        }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public void Resize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public abstract void Draw(Canvas canvas, Paint paint);
    }

    public class OvalShape : Shape
    {
        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawOval(new Rect(0, 0, Width, Height), paint);
    }
}
