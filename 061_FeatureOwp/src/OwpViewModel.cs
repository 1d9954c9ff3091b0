/*
 * Keeps the Owp feature view model in step with its four password and four verify parameters: a
 * change to any of them re-runs validation and raises a property change carrying that parameter's
 * name. A _subscribed flag keeps subscribing and unsubscribing from doubling or failing, and Copy
 * detaches the handlers before the base copy and reattaches them after, so they sit on whatever
 * Parameters holds once the copy is done.
 */
using System;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureOwp
{
    public sealed class OwpViewModel : OwpViewModelData
    {
        /// <summary>
        /// True while the eight handlers are attached; it stops a second subscribe from running
        /// each handler twice per change.
        /// </summary>
        private bool _subscribed;

        public OwpViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Relies on the base constructor having filled Parameters with all eight password and
            // verify names.
            SubscribeEvents();
        }

        public override bool FeatureEnabled
        {
            get { return _enabled; }
            set
            {
                // Ignored when the feature has no enable setting or the value is unchanged, so
                // repeated sets raise no event and skip validation.
                if (HasEnabled && value != _enabled)
                {
                    _enabled = value;
                    InvokeFeatureEnabledChanged();
                    Validate();
                }
            }
        }

        public override void Copy(FeatureViewModel model)
        {
            // Detaching first removes the handlers from the current parameters before the base
            // copy runs.
            UnsubscribeEvents();
            base.Copy(model);
            // Looks the parameters up again, so the handlers land on the parameters present after
            // the copy.
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }

        public override void SubscribeEvents()
        {
            // A second call returns here, so no handler is added twice.
            if (_subscribed) return;
            Parameters[ParameterNames.PasswordParameter0].ParameterChanged += PasswordParameter0_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter1].ParameterChanged += PasswordParameter1_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter2].ParameterChanged += PasswordParameter2_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter3].ParameterChanged += PasswordParameter3_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter0].ParameterChanged += VerifyParameter0_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter1].ParameterChanged += VerifyParameter1_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter2].ParameterChanged += VerifyParameter2_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter3].ParameterChanged += VerifyParameter3_ParameterChanged;
            _subscribed = true;
        }

        public override void UnsubscribeEvents()
        {
            // Returns early when nothing is attached, so calling this twice in a row does nothing.
            if (!_subscribed) return;
            Parameters[ParameterNames.PasswordParameter0].ParameterChanged -= PasswordParameter0_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter1].ParameterChanged -= PasswordParameter1_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter2].ParameterChanged -= PasswordParameter2_ParameterChanged;
            Parameters[ParameterNames.PasswordParameter3].ParameterChanged -= PasswordParameter3_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter0].ParameterChanged -= VerifyParameter0_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter1].ParameterChanged -= VerifyParameter1_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter2].ParameterChanged -= VerifyParameter2_ParameterChanged;
            Parameters[ParameterNames.VerifyParameter3].ParameterChanged -= VerifyParameter3_ParameterChanged;
            _subscribed = false;
        }

        /// <summary>
        /// Each handler validates first, so the validation state is already updated when listeners
        /// get the notice for this parameter.
        /// </summary>
        private void PasswordParameter0_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.PasswordParameter0);
        }

        private void PasswordParameter1_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.PasswordParameter1);
        }

        private void PasswordParameter2_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.PasswordParameter2);
        }

        private void PasswordParameter3_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.PasswordParameter3);
        }

        /// <summary>
        /// A verify field change re-runs the same Validate as a password change and names the
        /// verify parameter in its notice.
        /// </summary>
        private void VerifyParameter0_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.VerifyParameter0);
        }

        private void VerifyParameter1_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.VerifyParameter1);
        }

        private void VerifyParameter2_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.VerifyParameter2);
        }

        private void VerifyParameter3_ParameterChanged(object sender, EventArgs eventArgs)
        {
            Validate();
            InvokePropertyChanged(ParameterNames.VerifyParameter3);
        }
    }
}
