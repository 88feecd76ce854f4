/*
 * Hosts at most one child view, because assigning a new child first removes all existing views.
 * OnMeasure gives the child exactly the available width, then takes the child's measured height as
 * the container's exact height. OnLayout places a TextView by its own gravity at its measured size
 * and stretches any other child over the whole container.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ViewContainer : ViewGroup {
		readonly Rect containerRect = new Rect();
		readonly Rect childRect = new Rect();
		public ViewContainer(Context context)
			: base(context) {
		}
		public View Child {
			get { return ChildCount > 0 ? GetChildAt(0) : null; }
			set {
				// Assigning the current sole child does nothing, which avoids removing the child
				// and adding it again.
				if(ChildCount == 1 && GetChildAt(0) == value)
					return;
				RemoveAllViews();
				if(value != null)
					AddView(value);
			}
		}
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
			if(Child != null) {
				Child.Measure(MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpecMode.Exactly), heightMeasureSpec);
				base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(Child.MeasuredHeight, MeasureSpecMode.Exactly));
			} else
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
		protected override void OnLayout(bool changed, int left, int top, int right, int bottom) {
			int width = right - left;
			int height = bottom - top;
			if(Child is TextView textView) {
				containerRect.Set(0, 0, width, height);
				Gravity.Apply(textView.Gravity, textView.MeasuredWidth, textView.MeasuredHeight, containerRect, childRect);
				textView.Layout(childRect.Left, childRect.Top, childRect.Right, childRect.Bottom);
			} else if(Child != null)
				Child.Layout(0, 0, width, height);
		}
	}
}
