/*
 * Frame layout that measures itself and its children as a square.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace NordeTo.Droid.Activities
{
    public class SquareFrameLayout : FrameLayout
    {
        public SquareFrameLayout(Context context) : base(context)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            int height = MeasureSpec.GetSize(heightMeasureSpec);

            // With no size available from either spec, it measures normally and then shrinks to
            // the smaller measured side.
            if (width == 0 && height == 0)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                var min = Math.Min(MeasuredWidth, MeasuredHeight);
                SetMeasuredDimension(min, min);
                return;
            }

            int size;
            // If one side is 0 the other side sets the size, otherwise the smaller side wins: 300
            // by 500 gives 300, and 0 by 400 gives 400.
            if (width == 0 || height == 0)
            {
                size = Math.Max(width, height);
            }
            else
            {
                size = Math.Min(width, height);
            }

            // Both dimensions get the same exact spec, so the children are laid out in a square.
            var newMeasureSpec = MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);

            base.OnMeasure(newMeasureSpec, newMeasureSpec);
        }
    }

}
