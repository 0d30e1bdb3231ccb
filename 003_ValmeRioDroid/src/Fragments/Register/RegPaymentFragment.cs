/*
 * Collects and checks payment card details during registration and then registers the card. There
 * are four editors, for holder name, card number, expiry and CVV. Each has a validator that runs
 * when editing ends, sets an error text and validity, and copies the parsed value into the view
 * model only on success. The number and expiry editors also reformat text as it is typed. IME Next
 * on each field validates it if needed and moves focus on only when it passes. Pressing Next runs
 * any pending validators; when all pass, it sends the card through a BillViewModel, updates the
 * user status and broadcasts the addition before advancing.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Support.V4.Content;
using Android.Views.InputMethods;
using Android.Widget;
using System;

using ValmeRio.Droid.Activities;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegPaymentFragment : RegBaseFragment
    {
        private TextEditor mNameEditor;
        private TextEditor mCardNumEditor;
        private TextEditor mExpiryDateEditor;
        private TextEditor mCvvEditor;

        private BillViewModel mBillViewModel;

        protected override View InflateAccessView(Context context)
        {
            View contentView = LayoutInflater.From(context).Inflate(Resource.Layout.RegPaymentView, null);

            mNameEditor = contentView.FindViewById<TextEditor>(Resource.Id.teHolderName);
            mCardNumEditor = contentView.FindViewById<TextEditor>(Resource.Id.teCardNum);
            mExpiryDateEditor = contentView.FindViewById<TextEditor>(Resource.Id.teExpiry);
            mCvvEditor = contentView.FindViewById<TextEditor>(Resource.Id.teCVV);

            mCvvEditor.ImeOptions = ImeAction.Done;
            mNameEditor.KeyboardType = Android.Text.InputTypes.TextFlagNoSuggestions |  Android.Text.InputTypes.ClassText;
            // The name is valid only when it has at least two words after splitting on spaces, so
            // a single word fails; only a valid name is stored in ViewModel.CardHolderName.
            mNameEditor.OnEditEnded = ((text) =>
            {
                bool verified = true;
                if( string.IsNullOrEmpty(text) )
                {
                    mNameEditor.ErrorText = "Card holder name is mandatory";
                    verified =false;
                }
                else
                {
                    var fullNames = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    verified = (fullNames.Length >= 2);
                    if(verified == false)
                    {
                        mNameEditor.ErrorText = "Enter your name exactly as it appears on your credit card";
                    }
                    else
                    {
                        ViewModel.CardHolderName = text;
                    }
                }
                mNameEditor.SetValide(verified);
            });

            // Validates the field if it has not been checked yet and moves focus to the card
            // number only when the name is valid; the other fields' Next handlers follow the same
            // pattern.
            mNameEditor.OnImeNext = () =>
            {
                if (!mNameEditor.HasVerified)
                {
                    mNameEditor.OnEditEnded?.Invoke(mNameEditor.Text);
                }

                if (!mNameEditor.IsValid)
                    return;

                mCardNumEditor.TriggleActive();
            };
            // Nineteen characters fit 16 digits plus the three spaces that the OnEditing formatter
            // inserts.
            mCardNumEditor.MaxCount = 19;
            mCardNumEditor.KeyboardType = Android.Text.InputTypes.ClassNumber;
            mCardNumEditor.OnEditEnded = (text) =>
            {
                bool isValid = true;
                if (string.IsNullOrEmpty(text)) {
                    mCardNumEditor.ErrorText = "Card Number is mandatory";
                    isValid = false;
                }
                else if(ViewModel.VerifyCreditCardNumber(text))
                {
                    ViewModel.CardNum = text.Replace(" ", "") ;
                }
                else
                {
                    mCardNumEditor.ErrorText = "Please check your card number";
                    isValid = false;
                }

                mCardNumEditor.SetValide(isValid);
            };
            // Regroups the digits into blocks of four on each edit. For "41111111", roundCount is
            // 2: a space is inserted at 4 giving "4111 1111", the next one at 9 adds a trailing
            // space, and Trim removes it. Each insert index stays within the string because the
            // loop runs at most length/4 times.
            mCardNumEditor.OnEditing = (text) =>
            {
                text = text.Replace(" ", "");
                if(text.Length <= 4)
                {
                    return text;
                }

                var roundCount = (text.Length / 4);
                var charIdx = 4;
                for(int ithRound = 0; ithRound < roundCount; ithRound++)
                {
                    text = text.Insert(charIdx, " ");
                    charIdx += 4;
                    charIdx +=1;
                }
                text = text.Trim();
                return text;
            };
            mCardNumEditor.OnImeNext = () =>
            {
                if (!mCardNumEditor.HasVerified)
                {
                    mCardNumEditor.OnEditEnded?.Invoke(mCardNumEditor.Text);
                }

                if (!mCardNumEditor.IsValid)
                    return;

                mExpiryDateEditor.TriggleActive();
            };

            mExpiryDateEditor.KeyboardType = Android.Text.InputTypes.ClassNumber;
            // Five characters is the "MM/YY" form produced by the formatter below.
            mExpiryDateEditor.MaxCount = 5;
            // Strips any slash and puts one after the first two digits once there are more than
            // two, so "1225" becomes "12/25" while "12" is left alone.
            mExpiryDateEditor.OnEditing = ((text) =>
            {
                text = text.Replace("/", "");
                if(text.Length > 2)
                {
                    text = text.Insert(2, "/");
                }

                return text;
            });
            // OnEditEnded is read when the IME action fires, so assigning the validator after this
            // handler still works.
            mExpiryDateEditor.OnImeNext = () =>
            {
                if (!mExpiryDateEditor.HasVerified)
                {
                    mExpiryDateEditor.OnEditEnded.Invoke(mExpiryDateEditor.Text);
                }

                if (!mExpiryDateEditor.IsValid)
                    return;

                mCvvEditor.TriggleActive();
            };
            mExpiryDateEditor.OnEditEnded = ((text) =>
            {
                bool fValid = true;
                if (string.IsNullOrEmpty(text)) {
                    mExpiryDateEditor.ErrorText = "Expiry date is mandatory";
                    fValid = false;
                    mExpiryDateEditor.SetValide(false);
                    return;
                }

                // Requires exactly five characters and two parts around the slash before any
                // number is parsed.
                if(text.Trim().Length != 5) {
                    mExpiryDateEditor.ErrorText = "Please check expiry date";
                    fValid = false;
                    mExpiryDateEditor.SetValide(false);
                    return;
                }
                 
                var subStrs = text.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if( subStrs.Length != 2) {
                    mExpiryDateEditor.ErrorText = "Please check expiry date";
                    mExpiryDateEditor.SetValide(false);
                    return;
                }
                int nMonth = 0;
                int nYear = 0;
                if (int.TryParse(subStrs[0], out nMonth) && int.TryParse(subStrs[1], out nYear))
                {
                    // The year is taken as 2000 plus the two digits, and the month must be 1 to
                    // 12. Both dates are set to day 1, so a card that expires in the current month
                    // is still accepted.
                    fValid = (nMonth >= 1 && nMonth <= 12) && !(2000 + nYear < DateTime.Now.Year);
                    if (fValid)
                    {
                        DateTime start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                        fValid = new DateTime(2000 + nYear, nMonth, 1) >= start;
                    }
                }

                if (fValid) {
                    ViewModel.CardExpiryMonth = nMonth;
                    ViewModel.CardExpiryYear = 2000 + nYear;
                } else {
                    mExpiryDateEditor.ErrorText = "Please check your expiry date";
                }

                mExpiryDateEditor.SetValide(fValid);
            });

            mCvvEditor.MaxCount = 3;
            mCvvEditor.ImeOptions = ImeAction.Done;
            mCvvEditor.KeyboardType = Android.Text.InputTypes.ClassNumber;
            // The CVV must be exactly three characters after trimming; the untrimmed text is what
            // goes into ViewModel.CCV.
            mCvvEditor.OnEditEnded = ((text) =>
            {
                var fValid = true;
                if (string.IsNullOrEmpty(text)) {
                    mCvvEditor.ErrorText = "CVV is mandatory";
                    fValid = false;
                } else if(text.Trim().Length != 3) {
                    mCvvEditor.ErrorText = "Please check your CVV";
                    fValid = false;
                } else {
                    ViewModel.CCV = text;
                }

                mCvvEditor.SetValide(fValid);
            });
            // Done on the CVV validates it every time, unlike the Next handlers, and then hides
            // the keyboard.
            mCvvEditor.OnImeDone = () =>
            {
                mCvvEditor.OnEditEnded?.Invoke(mCvvEditor.Text);
                HideKeyboard(mCvvEditor);
            };

            var tvTitle = contentView.FindViewById<TextView>(Resource.Id.tvTitleView);
            tvTitle.Text = $"Hi, {ViewModel.FirstName ?? ""}.\nOne last step.";

            var btnNext = contentView.FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Click += async (sender, e) =>
            {
                // The button is enabled again only when the card request finishes.
                btnNext.Enabled = false;
                await Verify();
                btnNext.Enabled = true;
            };

            // The bill view model is created here and is used only by Verify when the button is
            // pressed.
            mBillViewModel = new BillViewModel();

            return contentView;
        }

        private async System.Threading.Tasks.Task Verify()
        {
            // Runs each validator only for fields not yet checked, so the values they store in
            // ViewModel are current before the card model is built.
            if (!mNameEditor.HasVerified)
            {
                mNameEditor.OnEditEnded.Invoke(mNameEditor.Text);
            }

            if (!mCardNumEditor.HasVerified)
            {
                mCardNumEditor.OnEditEnded.Invoke(mCardNumEditor.Text);
            }

            if (!mExpiryDateEditor.HasVerified)
            {
                mExpiryDateEditor.OnEditEnded.Invoke(mExpiryDateEditor.Text);
            }

            if (!mCvvEditor.HasVerified)
            {
                mCvvEditor.OnEditEnded.Invoke(mCvvEditor.Text);
            }

            IsValid = (mNameEditor.IsValid && mCardNumEditor.IsValid && mExpiryDateEditor.IsValid && mCvvEditor.IsValid);
            if (IsValid)
            {
                // Month and year are ints, so ToString gives no leading zero; for example, month 3
                // becomes "3".
                CreditCardModel card = new CreditCardModel()
                {
                    CardNumber = ViewModel.CardNum,
                    FullName = ViewModel.CardHolderName,
                    ExpiryYear = ViewModel.CardExpiryYear.ToString(),
                    ExpiryMonth = ViewModel.CardExpiryMonth.ToString(),
                    CVV = ViewModel.CCV,
                    UserId = ViewModel.UserId.ToString()
                };

                // The loading dialog is dismissed when the using block ends, including through the
                // early return after a failed request.
                using (var dlg = UserDialogs.Instance.Loading("Registering your card....", null, null, true))
                {
                    var result = await mBillViewModel.AddCard(card);
                    if (result.Result == Status.OK)
                    {
                        if(VallaraApp.Instance.CurUserStatus != null)
                        {
                            VallaraApp.Instance.CurUserStatus.HasCard = true;
                        }
                        // SendBroadcastSync runs local receivers before it returns, so they see
                        // the added card before OnNext fires.
                        var intent = new Intent(VallaraBaseActivity<VallaraViewModel>.LOCAL_BROADCAST_ACTION_CREDIT_CARD_ADDED);
                        LocalBroadcastManager.GetInstance(mContext).SendBroadcastSync(intent);
                    }
                    else
                    {
                        // A failed request shows the result message and returns without calling
                        // OnNext, which keeps the user on this step.
                        UserDialogs.Instance.Alert(result.Message);
                        return;
                    }
                }
            }

            // OnNext is reached both after a successful request and when validation failed; only a
            // failed request skips it.
            OnNext?.Invoke(this);
        }

        public override void OnBringToFront()
        {
            base.OnBringToFront();

            // Clears all four fields and resets IsValid each time the step comes to the front, so
            // card details are entered again.
            mCardNumEditor.Text = string.Empty;
            mNameEditor.Text = string.Empty;
            mExpiryDateEditor.Text = string.Empty;
            mCvvEditor.Text = string.Empty;

            IsValid = false;
        }
    }
}
