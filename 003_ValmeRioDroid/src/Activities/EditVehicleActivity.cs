/*
 * Lets the user add a new vehicle or edit an existing one; the VehicleId intent extra picks the
 * mode, and 0 or a missing extra means add. OnCreate wires the buttons and dropdowns, then
 * InitViewModel loads data through VehicleViewModel.Init and fills the form from either a fresh
 * VehicleModel or the loaded vehicle with the matching id. The state and type dropdowns write
 * straight into mVehicleModel. Description, plate and the active switch are copied into it only
 * when Confirm passes ValideInput. A successful add, update or delete posts the vehicle as JSON in
 * a local broadcast and closes the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Widget;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;
using Acr.UserDialogs;
using System.Linq;
using ValmeRio.Droid.Fragments;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Edit Vehicle")]
    public class EditVehicleActivity : VallaraBaseActivity<VehicleViewModel>
    {
        VehicleViewModel mViewModel;

        /// <summary>
        /// True when no VehicleId extra was passed. It sets the Confirm text, decides whether
        /// Delete is shown, and decides whether Confirm calls OnAdd or OnUpdate.
        /// </summary>
        bool mIsAddedMode;
        int mVehicleId;

        /// <summary>
        /// The model the form edits. It is null until Init completes, and in edit mode it stays
        /// null when no loaded vehicle has mVehicleId.
        /// </summary>
        VehicleModel mVehicleModel;

        TextView mTvVehicleType;
        TextView mTvState;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EditVehicleActivity);

            // Example: an intent with VehicleId 12 opens edit mode for vehicle 12, while no extra
            // gives 0 and add mode.
            mVehicleId = Intent.GetIntExtra("VehicleId", 0);
            mIsAddedMode = mVehicleId == 0;

            // Handlers are attached before any data is loaded. InitViewModel keeps running
            // asynchronously after OnCreate returns.
            InitActivity();

            InitViewModel();
        }

        protected override void InitActivity()
        {
            base.InitActivity();

            FindViewById<Button>(Resource.Id.btnDelete).Visibility = mIsAddedMode ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            FindViewById<Button>(Resource.Id.btnConfirm).Text = mIsAddedMode ? "Register" : "Update";

            FindViewById<Button>(Resource.Id.btnDelete).Click += (object s, EventArgs e) =>
            {
                OnDelete();
            };
            FindViewById<Button>(Resource.Id.btnConfirm).Click += (object s, EventArgs e) =>
            {
                OnConfirm();
            };

            mTvVehicleType = FindViewById<TextView>(Resource.Id.tvVehicleType);
            mTvState = FindViewById<TextView>(Resource.Id.tvState);

            FindViewById<ImageButton>(Resource.Id.btnStateDrop).Click += (object s, EventArgs e) =>
            {
                // The dialog lists the names in States order, so the selected position indexes
                // back into the same list to get the id.
                var dialog = new OptionDialog(this, mViewModel.States.Select(v => v.Name).ToList());
                dialog.OnItemSelected = (position) =>
                {
                    mVehicleModel.StateId = mViewModel.States[position].StateId;
                    mVehicleModel.StateName = mViewModel.States[position].Name;

                    mTvState.Text = mVehicleModel.StateName;
                };
                dialog.Show();
            };
            FindViewById<ImageButton>(Resource.Id.btnVehicleTypeDrop).Click += (object s, EventArgs e) =>
            {
                var dialog = new OptionDialog(this, mViewModel.VehicleTypes.Select(v => v.Name).ToList());
                dialog.OnItemSelected = (position) =>
                {
                    mVehicleModel.VehicleTypeId = mViewModel.VehicleTypes[position].TypeId;
                    mVehicleModel.VehicleTypeName = mViewModel.VehicleTypes[position].Name;

                    mTvVehicleType.Text = mVehicleModel.VehicleTypeName;
                };

                dialog.Show();
            };
        }

        private async void InitViewModel()
        {
            BindingContext = mViewModel = new VehicleViewModel();
            BindingContext.Title = mIsAddedMode ? "Add Vehicle" : "Edit Vehicle";

            // On failure the message is shown and the activity closes, so the form is filled only
            // after Init succeeds.
            CmdResult result = await mViewModel.Init();
            if (result.Result == Status.Success)
            {
                if (mIsAddedMode)
                {
                    mVehicleModel = new VehicleModel();
                }
                else
                {
                    mVehicleModel = mViewModel.Vehicles.FirstOrDefault(v => v.VehicleId == mVehicleId);
                }

                UpdateUI(mVehicleModel);
            }

            else
            {
                UserDialogs.Instance.Alert(result.Message);
                this.Finish();
            }
        }

        private void UpdateUI(VehicleModel model)
        {
            if (model == null)
                return;

            FindViewById<EditText>(Resource.Id.editDesc).Text = model.Desc;
            FindViewById<EditText>(Resource.Id.editPlate).Text = model.LicensePlate;
            FindViewById<Switch>(Resource.Id.switchDefault).Checked = model.IsActive;

            // Only a positive id counts as chosen. The state has no default, so a new vehicle
            // stays without a state until the user picks one, and ValideInput reports it until
            // then.
            if (model.StateId > 0)
            {
                FindViewById<TextView>(Resource.Id.tvState).Text = model.StateName;
            }

            // A missing vehicle type defaults to the first loaded type, so it never raises a
            // validation message. For example, a new model with VehicleTypeId 0 and types Car and
            // Van gets Car's id and name.
            if (model.VehicleTypeId <= 0)
            {
                var type = mViewModel.VehicleTypes.FirstOrDefault();
                if (type != null)
                {
                    model.VehicleTypeId = type.TypeId;
                    model.VehicleTypeName = type.Name;
                }
            }

            if (model.VehicleTypeId > 0)
            {
                FindViewById<TextView>(Resource.Id.tvVehicleType).Text = model.VehicleTypeName;
            }
        }

        /// <summary>
        /// Builds one line per problem and shows them together in a single alert, then returns true
        /// only when no line was added. Example: an empty description and StateId 0 give two lines
        /// and false. The text comes from the views, but the state comes from mVehicleModel because
        /// the state dropdown writes there.
        /// </summary>
        private bool ValideInput()
        {
            var msg = string.Empty;

            #region Validate data

            var desc = FindViewById<EditText>(Resource.Id.editDesc).Text;
            var licensePlate = FindViewById<EditText>(Resource.Id.editPlate).Text;

            if (string.IsNullOrEmpty(desc))
                msg = "▶ Vehicle description is mandatory\n";

            if (string.IsNullOrEmpty(licensePlate))
                msg += "▶ Vehicle licence plate is mandatory\n";

            if (mVehicleModel.StateId <= 0)
            {
                msg += "▶ Please indicate your vehicle registered state.";
            }

            if (!string.IsNullOrEmpty(msg))
            {
                UserDialogs.Instance.Alert(msg, "Plase check your input");
            }

            #endregion

            return string.IsNullOrEmpty(msg);
        }

        private async void OnDelete()
        {
            var confirmed = await UserDialogs.Instance.ConfirmAsync("Are you sure you want to delete this vehicle?");
            if (!confirmed)
                return;

            CmdResult result = await mViewModel.Delete(mVehicleModel);

            if (result.Result != Status.Success)
            {
                UserDialogs.Instance.Alert(result.Message);
            }
            else
            {
                PostLocalBroadcast(LOCAL_BROADCAST_ACTION_VEHICLE_DELETE, mVehicleModel.ToJson());
                this.Finish();
            }
        }

        private void OnConfirm()
        {
            if (!ValideInput())
                return;

            // Text and switch values reach the model only here, after validation passes.
            mVehicleModel.Desc = FindViewById<EditText>(Resource.Id.editDesc).Text;
            mVehicleModel.LicensePlate = FindViewById<EditText>(Resource.Id.editPlate).Text;
            mVehicleModel.IsActive = FindViewById<Switch>(Resource.Id.switchDefault).Checked;

            if (mIsAddedMode)
            {
                OnAdd();
            }
            else
            {
                OnUpdate();
            }
        }

        private async void OnUpdate()
        {
            var result = await mViewModel.Update(mVehicleModel);
            if (result.Result == Status.Success)
            {
                // Broadcast the updated vehicle
                PostLocalBroadcast(LOCAL_BROADCAST_ACTION_VEHICLE_UPDATED, mVehicleModel.ToJson());
                this.Finish();
                return;
            }

            UserDialogs.Instance.Alert(result.Message);
        }


        private async void OnAdd()
        {
            UserDialogs.Instance.ShowLoading("Registering your vehicle...");

            var result = await mViewModel.Add(mVehicleModel);

            UserDialogs.Instance.HideLoading();

            // Only Status.Failed is handled as an error here; any other status broadcasts the new
            // vehicle and closes the screen.
            if (result.Result == Status.Failed)
            {
                UserDialogs.Instance.Alert(result.Message);
            }
            else
            {
                PostLocalBroadcast(LOCAL_BROADCAST_ACTION_VEHICLE_ADDED, mVehicleModel.ToJson());
                this.Finish();
            }
        }

        private void PostLocalBroadcast(string action, string payload)
        {
            var intent = new Intent(action);
            intent.PutExtra("payload", payload);
            // SendBroadcastSync dispatches to the registered receivers before it returns. They
            // have already handled the payload extra by the time the caller calls Finish.
            LocalBroadcastManager.GetInstance(this).SendBroadcastSync(intent);
        }
    }
}
