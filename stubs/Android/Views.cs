// Stand-in for the Android SDK's context, view and widget types (Android.Content, .Util, .Views, .Widget, .OS, .Runtime): plain views that hold what they are given.
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace Android.Content {
	public class Context : Java.Lang.Object {
		/// <summary>
		/// Density comes from the constructor and defaults to 1; an Android context takes it from
		/// the device display.
		/// </summary>
		public Context(float density = 1f) {
			Resources = new Resources(new DisplayMetrics { Density = density });
		}
		public Resources Resources { get; }
	}
}

namespace Android.Content.Res {
	public class Resources : Java.Lang.Object {
		public Resources(DisplayMetrics displayMetrics) {
			DisplayMetrics = displayMetrics;
		}
		public DisplayMetrics DisplayMetrics { get; }
		// The app's drawable resources by name, as its package would hold them.
		public Dictionary<string, Android.Graphics.Drawables.Drawable> Drawables { get; } = new Dictionary<string, Android.Graphics.Drawables.Drawable>();
	}
}

namespace Android.Util {
	public class DisplayMetrics : Java.Lang.Object {
		public float Density { get; init; } = 1f;
	}
	public enum ComplexUnitType {
		Dip = 1
	}
	public static class TypedValue {
		// Dip, the one unit the project converts, scales by the display density.
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => value * metrics.Density;
	}
}

// The grid imports these namespaces but uses nothing from them; a type keeps each namespace present in the stand-in assembly.
namespace Android.OS {
	public static class NamespaceAnchor { }
}
namespace Android.Runtime {
	public static class NamespaceAnchor { }
}

namespace Android.Views {
	using Android.Content;

	public class View : Java.Lang.Object {
		public View(Context context) {
			Context = context;
		}
		public Context Context { get; }
		public ViewGroup Parent { get; internal set; }
		public Color BackgroundColor { get; private set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public void SetBackgroundColor(Color color) {
			BackgroundColor = color;
		}
		public void Measure(int widthMeasureSpec, int heightMeasureSpec) {
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
			SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
		}
		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) {
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}
		public void Layout(int l, int t, int r, int b) {
			bool changed = l != Left || t != Top || r != Right || b != Bottom;
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
			OnLayout(changed, l, t, r, b);
		}
		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) {
		}
	}
	public class ViewGroup : View {
		readonly List<View> children = new List<View>();
		public ViewGroup(Context context) : base(context) {
		}
		public int ChildCount => children.Count;
		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		public void AddView(View child) {
			// A child that already has a parent is moved silently. Android's AddView throws
			// IllegalStateException instead.
			child.Parent?.RemoveView(child);
			children.Add(child);
			child.Parent = this;
		}
		public void RemoveView(View child) {
			if(children.Remove(child))
				child.Parent = null;
		}
		public void RemoveAllViews() {
			foreach(var child in children)
				child.Parent = null;
			children.Clear();
		}
	}
	public enum MeasureSpecMode {
		Exactly = 0x40000000
	}
	public static class MeasureSpec {
		const int ModeMask = unchecked((int)0xC0000000);
		public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
		public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
	}
	[System.Flags]
	public enum GravityFlags {
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Top = 48,
		Bottom = 80
	}
	public static class Gravity {
		public static void Apply(GravityFlags gravity, int w, int h, Rect container, Rect outRect) {
			int left = (gravity & GravityFlags.Right) == GravityFlags.Right ? container.Right - w
				: (gravity & GravityFlags.Left) == GravityFlags.Left ? container.Left
				: (gravity & GravityFlags.CenterHorizontal) != 0 ? container.Left + (container.Width() - w) / 2 : container.Left;
			int top = (gravity & GravityFlags.Bottom) == GravityFlags.Bottom ? container.Bottom - h
				: (gravity & GravityFlags.Top) == GravityFlags.Top ? container.Top
				: (gravity & GravityFlags.CenterVertical) != 0 ? container.Top + (container.Height() - h) / 2 : container.Top;
			outRect.Set(left, top, left + w, top + h);
		}
	}
}

namespace Android.Widget {
	using Android.Content;
	using Android.Views;

	public class TextView : View {
		public TextView(Context context) : base(context) {
		}
		public string Text { get; set; }
		public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;
		/// <summary>
		/// Stores the value as given. Android's setter takes scaled pixels and its getter returns
		/// pixels.
		/// </summary>
		public float TextSize { get; set; }
		public int TextColor { get; set; }
		public Typeface Typeface { get; set; }
	}
}
