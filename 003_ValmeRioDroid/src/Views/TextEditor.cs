/*
 * Wraps a single-line text field that has a floating hint and a line of helper text below it, and
 * styles both according to a status: inactive, active, error or verified. Every status change goes
 * through SetStatus, which records the new status and the helper text to show. SetAppearance then
 * picks the helper color, the hint style and the trailing icon for that status and tints the
 * leading icon. Typing or gaining focus makes the field active, and SetValide marks it verified or
 * in error. Listener objects created in Initialize forward text changes, focus loss, clicks and
 * the keyboard's Done or Next to the public callbacks, and OnEditing can rewrite the text as it is
 * typed.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidUtilities = ValmeRio.Droid.Utilities.AndroidUtilities;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Views.InputMethods;
using Android.Text;

namespace ValmeRio.Droid.Views
{
    
    public class TextEditor : LinearLayout
    {
        /// <summary>
        /// Each value except initialized has its own appearance in SetAppearance.
        /// </summary>
        enum EditorStatus
        {
            initialized = 0,
            inactive = 1,
            active = 2,
            error = 3,
            verified = 4,
        };

        TextInputLayout mInputLayout;
        TextInputEditText mEditor;
        TextView mAssistiveTextView;

        /// <summary>
        /// Changed only by the SetActive, SetInactive, SetError and SetVerified helpers.
        /// </summary>
        EditorStatus mStatus = EditorStatus.initialized;

        string mHitText = string.Empty;

        public int LeadingIconResId { get; set; }
        public int TrailingIconResId { set; get; }
        /// <summary>
        /// Shown in the trailing icon slot for the verified and error statuses; a new value takes
        /// effect at the next status change.
        /// </summary>
        public int VerifiedIconResId { set; get; } = Resource.Drawable.ticked;
        public int ErrorIconResId { set; get; } = Resource.Drawable.wrong;

        public string AssistiveText { get; set; }

        /// <summary>
        /// Reads and writes the inner edit field directly; setting Text fires the text listeners,
        /// so it also clears HasVerified and makes the field active.
        /// </summary>
        public string Text { get => mEditor.Text; set => mEditor.Text = value; }

        public string HintText { get => mInputLayout.Hint; set => mInputLayout.Hint = value; }

        public string ErrorText { get; set; }

        /// <summary>
        /// Receives the full text after each change; returning a string replaces the text and moves
        /// the cursor to its end, and returning null keeps the text as typed.
        /// </summary>
        public Func<string, string> OnEditing;
        public Action<string> OnEditEnded { set; get; }
        public Action<View> OnClicked { set; get; }
        public Action OnImeDone { set; get; }
        public Action OnImeNext { set; get; }

        /// <summary>
        /// HasVerified is set by SetValide and cleared on every text change, while IsValid keeps
        /// the last value passed to SetValide.
        /// </summary>
        public bool HasVerified { get; private set; } = false;
        public bool IsValid { get; private set; } = false;

        public int MaxCount
        {
            // Replaces every input filter with a single length limit; Initialize sets it to 50.
            set { mEditor.SetFilters(new IInputFilter[] { new Android.Text.InputFilterLengthFilter(value) }); }
        }

        public InputTypes KeyboardType
        {
            get => mEditor.InputType;
            set => mEditor.InputType = value;
        }

        public ImeAction ImeOptions { set => mEditor.ImeOptions = value; }

        /// <summary>
        /// Unlike the other constructors, this one reads no attributes and sets no status, so no
        /// appearance is applied until focus, typing or SetValide changes the status.
        /// </summary>
        public TextEditor(Context context) : base(context)
        {
            Initialize();
        }

        public TextEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Initialize must run first because SetAttribute writes HintText into the input layout
            // it creates; SetStatus comes last so that the helper text loaded from the attributes
            // is shown.
            Initialize();
            SetAttribute(attrs);
            SetStatus(EditorStatus.inactive);
        }

        public TextEditor(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
            SetAttribute(attrs);
            SetStatus(EditorStatus.inactive);
        }

        /// <summary>
        /// Passing true shows the verified appearance; passing false shows ErrorText in the error
        /// colors, so ErrorText should be set before that call.
        /// </summary>
        public void SetValide(bool valid)
        {
            HasVerified = true;
            IsValid = valid;

            if (valid)
                SetStatus(EditorStatus.verified);
            else
                SetStatus(EditorStatus.error);
        }

        /// <summary>
        /// Requesting focus lets the focus listener switch the field to active.
        /// </summary>
        public void TriggleActive()
        {
            mEditor.RequestFocus();
        }

        void Initialize()
        {
            Orientation = Android.Widget.Orientation.Vertical;

            // The input layout holds the edit field and its floating hint; the helper text view is
            // added after it, so it sits below.
            mInputLayout = new TextInputLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent
                )
            };
            AddView(mInputLayout);

            mAssistiveTextView = new TextView(Context);
            var assistiveTextLp = new LinearLayout.LayoutParams(
                LayoutParams.MatchParent,
                LayoutParams.WrapContent
            );
            // Puts 10 pixels of space above the helper text.
            assistiveTextLp.SetMargins(0, 10, 0, 0);
            mAssistiveTextView.LayoutParameters = assistiveTextLp;
            AddView(mAssistiveTextView);

            mEditor = new TextInputEditText(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent
                )
            };
            mEditor.SetSingleLine(true);
            mInputLayout.AddView(mEditor);

            // These setters act on mEditor, so they must run after it is created; Next is the
            // default keyboard action.
            MaxCount = 50;
            ImeOptions = ImeAction.Next;

            // Each listener keeps a reference to this editor and calls back into its state and
            // callbacks.
            mEditor.AddTextChangedListener(new TextWatcherImp(this));
            mEditor.OnFocusChangeListener = new EditorFocusChangedListenerImp(this);
            mEditor.SetOnClickListener(new OnClickLinstenerImp(this));
            mEditor.SetOnEditorActionListener(new OnEditorActionListenerImp(this));
        }

        void SetAttribute(IAttributeSet attrs)
        {
            // Without attributes the icons, hint and helper text keep their defaults.
            if (attrs == null) return;

            var attrArr = Context.Theme.ObtainStyledAttributes(
                attrs,
                Resource.Styleable.AttrTextEditor,
                0,  0
            );

            if (attrArr != null)
            {
                // A value of 0 means no icon, and SetAppearance skips loading any resource id of
                // 0.
                LeadingIconResId = attrArr.GetResourceId(
                    Resource.Styleable.AttrTextEditor_leadingIcon, 0
                );

                TrailingIconResId = attrArr.GetResourceId(
                    Resource.Styleable.AttrTextEditor_trailingIcon, 0
                );

                // GetString returns null when the attribute is absent, which leaves no hint.
                HintText = attrArr.GetString(
                    Resource.Styleable.AttrTextEditor_hintText
                );

                AssistiveText = attrArr.GetString(
                    Resource.Styleable.AttrTextEditor_assitiveText
                );

                attrArr.Recycle();
            }
        }

        /// <summary>
        /// Each helper stores the status and chooses the helper text, and SetAppearance then reads
        /// mStatus; a status with no case here, such as initialized, just repaints the current
        /// status.
        /// </summary>
        void SetStatus(EditorStatus status)
        {
            switch(status)
            {
                case EditorStatus.active:
                    SetActive();
                    break;
                case EditorStatus.inactive:
                    SetInactive();
                    break;
                case EditorStatus.error:
                    SetError();
                    break;
                case EditorStatus.verified:
                    SetVerified();
                    break;
            }
            SetAppearance(mStatus);
        }

        void SetError()
        {
            mStatus = EditorStatus.error;
            // Shows ErrorText in place of the helper text until another status puts AssistiveText
            // back.
            mAssistiveTextView.Text = ErrorText;
        }

        void SetInactive()
        {
            mStatus = EditorStatus.inactive;
            mAssistiveTextView.Text = AssistiveText;
        }

        void SetActive()
        {
            mStatus = EditorStatus.active;
            mAssistiveTextView.Text = AssistiveText;
        }

        void SetVerified()
        {
            mStatus = EditorStatus.verified;
            mAssistiveTextView.Text = AssistiveText;
        }

        void SetAppearance(EditorStatus status)
        {
            int assistiveColorResId = 0;
            int hintStyleResId = 0;
            // Starts from the caller's trailing icon, and only the verified and error statuses
            // swap in their own icons.
            int trailingIconResId = TrailingIconResId;

            switch(status)
            {
                case EditorStatus.active:
                    assistiveColorResId = Resource.Color.dark_gray;
                    hintStyleResId = Resource.Style.textEditorActiveAppearance;
                    break;
                
                case EditorStatus.verified:
                    assistiveColorResId = Resource.Color.colorInactive;
                    hintStyleResId = Resource.Style.textEditorVerifiedAppearance;
                    trailingIconResId = VerifiedIconResId;
                    break;
                
                case EditorStatus.inactive:
                    assistiveColorResId = Resource.Color.colorInactive;
                    hintStyleResId = Resource.Style.textEditorInactiveAppearance;
                    break;
                
                case EditorStatus.error:
                    assistiveColorResId = Resource.Color.dark_red;
                    hintStyleResId = Resource.Style.textEditorErrorAppearance;
                    trailingIconResId = ErrorIconResId;
                    break;
            }

            var assistiveColor = AndroidUtilities.GetColor(Context, assistiveColorResId);

            mAssistiveTextView.SetTextColor(assistiveColor);
            mInputLayout.SetHintTextAppearance(hintStyleResId);

            Drawable trailingIcon = null;
            if (trailingIconResId != 0)
                trailingIcon = ContextCompat.GetDrawable(Context, trailingIconResId);

            Drawable leadingIcon = null;
            // Slot 0 of the compound drawables is the left one; once a leading icon is in place,
            // later calls re-tint that same drawable instead of loading LeadingIconResId again.
            var drawables = mEditor.GetCompoundDrawables();
            if (drawables != null && drawables.Length >= 1 && drawables[0] != null)
            {
                leadingIcon = drawables[0];
            }
            else if (LeadingIconResId != 0)
            {
                leadingIcon = ContextCompat.GetDrawable(Context, LeadingIconResId);
            }

            // Multiply blends the icon with the helper text color, so the icon follows the status
            // color.
            if (leadingIcon != null)
                leadingIcon.SetColorFilter(assistiveColor, PorterDuff.Mode.Multiply);
            mEditor.CompoundDrawablePadding = 10;
            // The right-hand slot shows TrailingIconResId (none by default) when the status is
            // active or inactive.
            mEditor.SetCompoundDrawablesWithIntrinsicBounds(leadingIcon, null, trailingIcon, null);
        }
    
        // --------- implementation of listeners ---------

        class TextWatcherImp : Java.Lang.Object, Android.Text.ITextWatcher
        {
            TextEditor mOwner;
            /// <summary>
            /// Set while OnEditing's replacement is written back; writing the text fires this
            /// watcher again, and the flag makes that nested call return at once instead of
            /// looping.
            /// </summary>
            bool mDisableOnTextChanged = false;
            public TextWatcherImp(TextEditor owner)
            {
                mOwner = owner;
            }

            public void AfterTextChanged(Android.Text.IEditable s)
            {
                if (mOwner.OnEditing == null) return;
                if (mDisableOnTextChanged) return;
                mDisableOnTextChanged = true;
                // For example, if OnEditing upper-cases the text, typing "ab" returns "AB", the
                // nested change is ignored and the cursor moves to position 2.
                var replacement = mOwner.OnEditing(s.ToString());
                if(replacement != null)
                {
                    mOwner.mEditor.Text = replacement;
                    // 光标定位到文本末尾
                    mOwner.mEditor.SetSelection(replacement.Length);
                }
                mDisableOnTextChanged = false;
            }

            public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
            {
            }

            /// <summary>
            /// Runs on every change, including text written by code or by the OnEditing
            /// replacement, so any new text has to be verified again.
            /// </summary>
            public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
            {
                // editing, then switch to active state
                mOwner.HasVerified = false;
                // Switches only when the field is not already active, so typing does not repaint
                // it on every keystroke.
                if (mOwner.mStatus != EditorStatus.active)
                    mOwner.SetStatus(EditorStatus.active);
            }
        }

        class EditorFocusChangedListenerImp : Java.Lang.Object, View.IOnFocusChangeListener
        {
            TextEditor mOwner;
            public EditorFocusChangedListenerImp(TextEditor owner)
            {
                mOwner = owner;
            }

            /// <summary>
            /// Gaining focus always repaints the field as active, even after verification, while
            /// losing focus leaves the status as it was.
            /// </summary>
            public void OnFocusChange(View v, bool hasFocus)
            {
                if (hasFocus)
                {
                    mOwner.SetStatus(EditorStatus.active);
                }
                else
                {
                    // The focus is changed from this editor, we need to return the full string of editor
                    mOwner.OnEditEnded?.Invoke(mOwner.Text);
                }
            }
        }

        class OnClickLinstenerImp : Java.Lang.Object, View.IOnClickListener
        {
            TextEditor mOwner;
            public OnClickLinstenerImp(TextEditor owner)
            {
                mOwner = owner;
            }
            /// <summary>
            /// Passes the whole TextEditor, not the inner edit field, to OnClicked.
            /// </summary>
            public void OnClick(View v)
            {
                mOwner.OnClicked?.Invoke(mOwner);
            }
        }

        class OnEditorActionListenerImp : Java.Lang.Object, TextView.IOnEditorActionListener
        {
            TextEditor mOwner;
            public OnEditorActionListenerImp(TextEditor owner)
            {
                mOwner = owner;
            }

            public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
            {
                if (actionId == ImeAction.Done)
                    mOwner.OnImeDone?.Invoke();
                else if (actionId == ImeAction.Next)
                    mOwner.OnImeNext?.Invoke();
                
                // Returning true marks Done and Next as handled, so the system skips its own
                // action for them; any other action returns false and gets the default handling.
                return (actionId == ImeAction.Done || actionId == ImeAction.Next);
            }
        }
    }
}
