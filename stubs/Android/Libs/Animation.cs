// Stand-in for android.animation and android.view.animation: nothing is drawn, so an animation
// runs to its end as soon as it starts and calls its listeners; one that repeats forever (repeat
// count -1) stays running at its end values until it is cancelled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Android.Animation
{
    /// <summary>
    /// Durations and start delays are ignored. A ValueAnimator raises Update only once, with its
    /// last value, where Android raises it frame by frame across the duration.
    /// </summary>
    public enum ValueAnimatorRepeatMode
    {
        Restart = 1
    }

    public abstract class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationEnd;

        public virtual long StartDelay { get; set; }
        public virtual bool IsStarted { get; private set; }
        public virtual bool IsRunning => IsStarted;
        public virtual bool IsPaused { get; private set; }

        public virtual void Start()
        {
            IsStarted = true;
            IsPaused = false;
            if (RunToEnd())
                Finish();
        }

        public virtual void Cancel()
        {
            if (IsStarted)
                Finish();
        }

        public virtual void Pause()
        {
            if (IsStarted)
                IsPaused = true;
        }

        public virtual void Resume()
        {
            IsPaused = false;
        }

        // Moves to the end values; false when the animation repeats forever.
        internal abstract bool RunToEnd();

        void Finish()
        {
            IsStarted = false;
            IsPaused = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ValueAnimator : Animator
    {
        public const int Infinite = -1;

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }

        int[] mValues;

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public Java.Lang.Object AnimatedValue { get; private set; }
        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; }

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { mValues = values };

        public ValueAnimator SetDuration(long duration) => this;

        internal override bool RunToEnd()
        {
            if (mValues != null && mValues.Length > 0)
                AnimatedValue = mValues[mValues.Length - 1];
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            return RepeatCount != -1;
        }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object mTarget;
        string mPropertyName;
        float[] mFloats;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator { mTarget = target, mPropertyName = propertyName, mFloats = values };
        }

        public new ObjectAnimator SetDuration(long duration) => this;

        // Sets the target's property (e.g. "ScaleX", "translationY") to the last value.
        internal override bool RunToEnd()
        {
            // The property is found by .NET reflection as a public float property, ignoring case.
            // A name with no such property is skipped silently, whereas Android logs an error when
            // the setter is missing.
            var property = mTarget?.GetType().GetProperty(mPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite && property.PropertyType == typeof(float) && mFloats.Length > 0)
                property.SetValue(mTarget, mFloats[mFloats.Length - 1]);
            return base.RunToEnd();
        }
    }

    public sealed class AnimatorSet : Animator
    {
        public sealed class Builder : Java.Lang.Object
        {
            readonly AnimatorSet mSet;

            internal Builder(AnimatorSet set)
            {
                mSet = set;
            }

            public Builder With(Animator anim)
            {
                mSet.mChildren.Add(anim);
                return this;
            }

            /// <summary>
            /// Before and After only add the animator, as With does, so a set keeps no order. Every
            /// child starts at once, in the order it was added, unlike Android, which sequences
            /// them.
            /// </summary>
            public Builder Before(Animator anim) => With(anim);

            public Builder After(Animator anim) => With(anim);
        }

        readonly List<Animator> mChildren = new List<Animator>();

        public AnimatorSet()
        {
        }

        public Builder Play(Animator anim)
        {
            mChildren.Add(anim);
            return new Builder(this);
        }

        public AnimatorSet SetDuration(long duration) => this;

        internal override bool RunToEnd()
        {
            bool ended = true;
            foreach (var child in mChildren)
            {
                child.Start();
                ended &= !child.IsStarted;
            }
            return ended;
        }

        public override void Cancel()
        {
            foreach (var child in mChildren)
                child.Cancel();
            base.Cancel();
        }
    }
}

namespace Android.Views.Animations
{
    public enum RepeatMode
    {
        Restart = 1
    }

    public class Transformation : Java.Lang.Object
    {
    }

    public abstract class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;

        public long Duration { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public bool HasStarted { get; private set; }
        public bool HasEnded { get; private set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        // Called by View.StartAnimation: applies the end state at once.
        internal void RunOn(Android.Views.View view)
        {
            HasStarted = true;
            HasEnded = false;
            ApplyTransformation(1f, new Transformation());
            if (RepeatCount != -1)
                HasEnded = true;
        }

        public void Cancel()
        {
            if (HasStarted)
                HasEnded = true;
        }

        public void Reset()
        {
            HasStarted = false;
            HasEnded = false;
        }
    }
}
