/*
 * Draws a round progress arc that grows from zero to a set fraction of a full circle and repeats.
 * SetProgressNum stores the target out of 100 and the animation length. StartProgress runs the
 * nested animation, whose frames write the sweep angle back into the view and request a redraw.
 * StopProgress cancels it and clears the arc. OnMeasure keeps the view square and insets the arc's
 * rectangle by half the stroke width.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid.Views
{
	public class CircleProgressView : View
	{
		private readonly float mMaxNum = 100f;
		private readonly float mSweepAngle = 360;

		private Paint mProgressPaint;
		private float mProgressNum;

		private float mStartAngle = 0;
		private float mProgressSweepAngle;

		private CircleBarAnimation mAnimation;

		private RectF mRectF;
		private float mBarWidth;

		private int mDefaultSize;
		public CircleProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Intialize();
		}

		private void Intialize()
		{
			this.mDefaultSize = AndroidUtilities.Dip2Px(100);
			this.mBarWidth = AndroidUtilities.Dip2Px(10);
			mProgressPaint = new Paint();
			mRectF = new RectF();
			mProgressPaint.SetStyle(Paint.Style.Stroke);
			mProgressPaint.Color = Color.Blue;
			mProgressPaint.AntiAlias = true;
			mProgressPaint.StrokeWidth = mBarWidth;
			mProgressPaint.StrokeCap = Paint.Cap.Round;
			mAnimation = new CircleBarAnimation(this);
		}
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			int[] colorsProgress = new int[] { (int)Color.White, (int)Color.ParseColor("#3CB916"), (int)Color.White };
			// CenterX is passed for both coordinates; OnMeasure keeps the rectangle square, so it
			// equals the center's y. The gradient goes white to green and back to white around the
			// circle.
			SweepGradient sweepGradient = new SweepGradient(mRectF.CenterX(), mRectF.CenterX(), colorsProgress, null);
			this.mProgressPaint.SetShader(sweepGradient);
			canvas.DrawArc(this.mRectF, this.mStartAngle, mProgressSweepAngle, false, mProgressPaint);
		}

		/// <summary>
		/// Call before StartProgress; the time is the duration of one sweep in milliseconds.
		/// </summary>
		public void SetProgressNum(float progressNum, int time)
		{
			this.mAnimation.Duration = time;
			this.mProgressNum = progressNum;
		}

		/// <summary>
		/// A new run starts only if the animation never started or has ended; a running animation
		/// is left alone.
		/// </summary>
		public void StartProgress()
		{
			bool shouldCreateAnimation = false;
			if (this.mAnimation.HasStarted)
			{
				if (this.mAnimation.HasEnded)
				{
					shouldCreateAnimation = true;
				}
			}
			else
			{
				shouldCreateAnimation = true;
			}
			if (!shouldCreateAnimation) return;

			this.mAnimation.RepeatMode = RepeatMode.Restart;
			// Repeats without end; StopProgress is the only way out.
			this.mAnimation.RepeatCount = Animation.Infinite;
			this.StartAnimation(mAnimation);
		}

		public void StopProgress()
		{
			this.mAnimation.Cancel();
			this.mAnimation.Reset();
			this.mProgressSweepAngle = 0;
			this.PostInvalidate();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			int height = this.MeasureSize(mDefaultSize, heightMeasureSpec);
			int side = Math.Min(this.MeasureSize(mDefaultSize, widthMeasureSpec), height);
			this.SetMeasuredDimension(side, side);
			// If the side is smaller than two bar widths, the rectangle keeps its previous bounds,
			// which start empty, so nothing is drawn.
			if (side >= this.mBarWidth * 2)
			{
				this.mRectF.Set(this.mBarWidth / 2f, this.mBarWidth / 2f, side - this.mBarWidth / 2f, side - this.mBarWidth / 2f);
			}

		}

		/// <summary>
		/// Exactly uses the spec size, AtMost caps the default at the spec size, and any other mode
		/// keeps the default; for example, a default of 300 px with AtMost 240 gives 240.
		/// </summary>
		private int MeasureSize(int defaultSize, int measureSpec)
		{
			int result = defaultSize;
			MeasureSpecMode specMode = MeasureSpec.GetMode(measureSpec);
			int specSize = MeasureSpec.GetSize(measureSpec);
			if (MeasureSpecMode.Exactly == specMode)
			{
				result = specSize;
			}
			else if (MeasureSpecMode.AtMost == specMode)
			{
				result = Math.Min(result, specSize);
			}
			return result;
		}


		private class CircleBarAnimation : Animation
		{
			private CircleProgressView mOwner;

			public CircleBarAnimation(CircleProgressView owner)
			{
				mOwner = owner;
			}

			protected override void ApplyTransformation(float interpolatedTime, Transformation t)
			{
				base.ApplyTransformation(interpolatedTime, t);
				// For a target of 75 halfway through, 0.5 * 360 * 75 / 100 = 135 degrees.
				mOwner.mProgressSweepAngle = interpolatedTime * this.mOwner.mSweepAngle * this.mOwner.mProgressNum / this.mOwner.mMaxNum;
				mOwner.PostInvalidate();
			}
		}
	}
}
