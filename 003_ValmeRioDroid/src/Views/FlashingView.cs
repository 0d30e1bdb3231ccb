/*
 * Stacks images as concentric layers in a constraint layout and pulses them outward. Images come
 * from the flashingImages and centerImage attributes at construction, or from the fluent append
 * and center methods followed by Intialize. Initialize adds each image as a centered child sized
 * by percent of the parent, 15 points smaller per layer, with the center image innermost.
 * StartFlashing builds one animator set that scales every layer from zero to full size repeatedly;
 * later calls resume or restart it. StopFlashing only pauses.
 */
using System.Collections.Generic;

using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Util;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Utilities;
using static Android.Animation.ValueAnimator;

namespace ValmeRio.Droid.Views
{
	public class FlashingView : ConstraintLayout
	{
		private ImageView mCenterView;
		private AnimatorSet mAnimatorSet;
		private int mDefaultSize;
		private List<ImageView> mFlashingViews = new List<ImageView>();

		public FlashingView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			SetAttributes(attrs, 0);
			Initialize(context);
		}

		public FlashingView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			SetAttributes(attrs, defStyle);
			Initialize(context);
		}

		private void Initialize(Context context)
		{
			this.mDefaultSize = AndroidUtilities.Dip2Px(120);
			var sizePercent = 1.0f;
			// Layers get 100%, 85%, 70% and so on of the parent. The center view takes the percent
			// left after the last layer: 70% with two layers, 100% with none.
			this.mFlashingViews.ForEach(imgView =>
			{
				imgView.Id = GenerateViewId();
				this.AddView(imgView);
				// Each set clones the current layout so constraints applied for earlier children
				// are kept. Connecting all four sides to the parent centers the child, and
				// MatchConstraint with a percent sizes it as a fraction of the parent.
				ConstraintSet constraintSet = new ConstraintSet();
				constraintSet.Clone(this);
				constraintSet.Connect(imgView.Id, ConstraintSet.Top, this.Id, ConstraintSet.Top);
				constraintSet.Connect(imgView.Id, ConstraintSet.Bottom, this.Id, ConstraintSet.Bottom);
				constraintSet.Connect(imgView.Id, ConstraintSet.Start, this.Id, ConstraintSet.Start);
				constraintSet.Connect(imgView.Id, ConstraintSet.End, this.Id, ConstraintSet.End);
				constraintSet.ConstrainWidth(imgView.Id, ConstraintSet.MatchConstraint);
				constraintSet.ConstrainHeight(imgView.Id, ConstraintSet.MatchConstraint);
				constraintSet.ConstrainPercentWidth(imgView.Id, sizePercent);
				constraintSet.ConstrainPercentHeight(imgView.Id, sizePercent);
				constraintSet.ApplyTo(this);
				sizePercent -= 0.15f;
			});
			if (this.mCenterView != null)
			{
				this.mCenterView.Id = GenerateViewId();
				this.AddView(this.mCenterView);
				ConstraintSet constraintSet = new ConstraintSet();
				constraintSet.Clone(this);
				constraintSet.Connect(this.mCenterView.Id, ConstraintSet.Top, this.Id, ConstraintSet.Top);
				constraintSet.Connect(this.mCenterView.Id, ConstraintSet.Bottom, this.Id, ConstraintSet.Bottom);
				constraintSet.Connect(this.mCenterView.Id, ConstraintSet.Start, this.Id, ConstraintSet.Start);
				constraintSet.Connect(this.mCenterView.Id, ConstraintSet.End, this.Id, ConstraintSet.End);
				constraintSet.ConstrainWidth(this.mCenterView.Id, ConstraintSet.MatchConstraint);
				constraintSet.ConstrainHeight(this.mCenterView.Id, ConstraintSet.MatchConstraint);
				constraintSet.ConstrainPercentWidth(this.mCenterView.Id, sizePercent);
				constraintSet.ConstrainPercentHeight(this.mCenterView.Id, sizePercent);
				constraintSet.ApplyTo(this);
			}
		}

		/// <summary>
		/// Replaces the center image; it only takes effect when Intialize runs afterwards.
		/// </summary>
		public FlashingView AddCenterImageResId(int resId)
		{
			this.mCenterView = new ImageView(this.Context);
			this.mCenterView.SetImageResource(resId);
			return this;
		}

		public FlashingView AppendFlashingViewResId(int resId)
		{
			var img = new ImageView(this.Context);
			img.SetImageResource(resId);
			this.mFlashingViews.Add(img);
			return this;
		}
		/// <summary>
		/// Public entry point to lay out views added through the fluent methods after construction.
		/// </summary>
		public FlashingView Intialize()
		{
			this.Initialize(this.Context);
			return this;
		}

		/// <summary>
		/// Reads the styled attributes. The flashingImages attribute points to an array resource,
		/// and each drawable in it becomes an ImageView layer in order. The centerImage attribute
		/// sets the inner view. Both typed arrays are recycled after use.
		/// </summary>
		private void SetAttributes(IAttributeSet attrs, int defStyle)
		{
			if (attrs == null) return;
			var typeArray = Context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.AccessFlashView,
															   defStyle, 0);
			if (typeArray != null)
			{
				var flashingImgResId = typeArray.GetResourceId(Resource.Styleable.AccessFlashView_flashingImages, 0);
				if (flashingImgResId != 0)
				{
					var flashImgs = this.Context.Resources.ObtainTypedArray(flashingImgResId);
					if (flashImgs != null)
					{
						for (var i = 0; i < flashImgs.Length(); i++)
						{
							var imgView = new ImageView(this.Context);
							imgView.SetImageDrawable(flashImgs.GetDrawable(i));
							mFlashingViews.Add(imgView);
						}
						flashImgs.Recycle();
					}
				}
				var centerImageResId = typeArray.GetResourceId(Resource.Styleable.AccessFlashView_centerImage, 0);
				if (centerImageResId != 0)
				{
					this.mCenterView = new ImageView(this.Context);
					this.mCenterView.SetImageResource(centerImageResId);
				}
				typeArray.Recycle();
			}
		}

		/// <summary>
		/// On the first call, every layer is set to scale 0 and given paired X and Y animators to
		/// 1.0 that repeat without end. The set's 3000 ms duration applies to each child animator.
		/// Later calls resume a paused set or start one that is not running.
		/// </summary>
		public void StartFlashing()
		{
			if (this.mAnimatorSet == null)
			{
				this.mAnimatorSet = new global::Android.Animation.AnimatorSet();
				this.mFlashingViews.ForEach(view =>
				{
					view.ScaleX = 0;
					view.ScaleY = 0;
					var scaleXAnimator = ObjectAnimator.OfFloat(view, "ScaleX", 1.0f);
					scaleXAnimator.RepeatMode = ValueAnimatorRepeatMode.Restart;
					scaleXAnimator.RepeatCount = ValueAnimator.Infinite;
					var scaleYAnimator = ObjectAnimator.OfFloat(view, "ScaleY", 1.0f);
					scaleYAnimator.RepeatMode = ValueAnimatorRepeatMode.Restart;
					scaleYAnimator.RepeatCount = ValueAnimator.Infinite;
					this.mAnimatorSet.Play(scaleXAnimator).With(scaleYAnimator);
				});
				this.mAnimatorSet.SetDuration(3000);
				this.mAnimatorSet.Start();
			}
			else
			{
				if (this.mAnimatorSet.IsPaused)
				{
					this.mAnimatorSet.Resume();
				}
				else if (!this.mAnimatorSet.IsRunning)
				{
					this.mAnimatorSet.Start();
				}
			}
		}
		/// <summary>
		/// Pausing keeps each layer at its current scale; the next StartFlashing resumes from
		/// there.
		/// </summary>
		public void StopFlashing()
		{
			this.mAnimatorSet?.Pause();
		}
	}
}
