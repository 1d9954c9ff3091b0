/*
 * Holds two integer parameters, selected interface and dimming curve, in the base parameter
 * dictionary, plus three capability flags kept as plain properties outside it. Both constructors
 * build the dictionary first, because the typed accessors and the defaults step cast entries out
 * of it by resource-string key. Clone goes through the private copy constructor, which copies the
 * flags directly and the parameters through the base copy. Device comparison checks enablement
 * support, version and, on request, enabled state and configuration, while the capability flags
 * are compared separately in ExtendedEquals.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureInterfaceSelection {
    public class InterfaceSelectionViewModelData : FeatureViewModel {
        /// <summary>
        /// Names are fetched from the string resource loader on every access, so the same keys are
        /// used when the dictionary is built and when it is read.
        /// </summary>
        public static class InterfaceSelectionParameters {
            public static string SelectedInterface {
                get {
                    return StringResourceLoader.LookupString(29691);
                }
            }

            public static string SelectedDimmingCurve {
                get {
                    return StringResourceLoader.LookupString(29587);
                }
            }
        }

        public InterfaceSelectionViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension) {
            base.HasEnabled = ((ConstantTable.bv(0) != 0));
            InitializeParameterDictionary();
            InitializeParameterDefaults();
            // Both constructor paths hand validation and correction to the shared
            // ViewModelCallbacks.
            base.ValidateModelDelegate = new ViewModelValidator.ValidateModel(ViewModelCallbacks.ValidateViewModel);
            base.CorrectModelDelegate = new ViewModelValidator.CorrectModel(ViewModelCallbacks.Validate);
        }

        /// <summary>
        /// Starts from newly created Parameter objects, then copies the three flags itself since
        /// they are plain properties of this class. Calling base.Copy directly skips this class's
        /// Copy override, so no change notification is raised while cloning.
        /// </summary>
        private InterfaceSelectionViewModelData(InterfaceSelectionViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension) {
            InitializeParameterDictionary();
            HasAmpDim = model.HasAmpDim;
            Has1To10V = model.Has1To10V;
            HasLineSwitch = model.HasLineSwitch;
            base.Copy((FeatureViewModel)model);
            base.ValidateModelDelegate = new ViewModelValidator.ValidateModel(ViewModelCallbacks.ValidateViewModel);
            base.CorrectModelDelegate = new ViewModelValidator.CorrectModel(ViewModelCallbacks.Validate);
        }

        public Parameter<int> SelectedInterface {
            get {
                // The dictionary indexer throws KeyNotFoundException for a missing key, and the
                // cast throws InvalidCastException if the entry is not a Parameter<int>.
                return (Parameter<int>)base.Parameters[InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedInterface];
            }
        }

        public Parameter<int> SelectedDimmingCurve {
            get {
                return (Parameter<int>)base.Parameters[InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedDimmingCurve];
            }
        }

        public bool HasAmpDim {
            get;
            set;
        }

        public bool Has1To10V {
            get;
            set;
        }

        public bool HasLineSwitch {
            get;
            set;
        }

        public override object Clone() {
            return new InterfaceSelectionViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) {
            InterfaceSelectionViewModelData otherData = other as InterfaceSelectionViewModelData;
            if ((object)otherData == null) {
                return ((ConstantTable.bv(0) != 0));
            }
            // Past the type check, enablement support and version always take part; the enabled
            // state counts only when compareEnable is set.
            bool result = (base.HasEnabled == otherData.HasEnabled);
            result = (result & (base.FeatureVersion == otherData.FeatureVersion));
            if (compareEnable) {
                result &= (FeatureEnabled == otherData.FeatureEnabled);
            }
            // Without compareConfiguration the parameter values are ignored entirely.
            if (!compareConfiguration) {
                return result;
            }
            result &= ((Parameter)SelectedInterface).Equals((Parameter)otherData.SelectedInterface);
            // The dimming curve is compared only when the selected interface value is 0; for any
            // other interface, a differing curve leaves the result unchanged.
            if (SelectedInterface.Value == 0) {
                result &= ((Parameter)SelectedDimmingCurve).Equals((Parameter)otherData.SelectedDimmingCurve);
            }
            return result;
        }

        /// <summary>
        /// Any model of another type is rejected with an ArgumentException that names the model.
        /// The flags are copied before the base copy, and a change notification follows at the end.
        /// </summary>
        public override void Copy(FeatureViewModel model) {
            InterfaceSelectionViewModelData otherData = model as InterfaceSelectionViewModelData;
            if ((object)otherData == null) {
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.ReadableName));
            }
            HasAmpDim = otherData.HasAmpDim;
            Has1To10V = otherData.Has1To10V;
            HasLineSwitch = otherData.HasLineSwitch;
            base.Copy((FeatureViewModel)otherData);
            base.InvokeViewModelChanged(ConstantTable.bv(0) != 0);
        }

        /// <summary>
        /// Compares only the three capability flags, and all three must match; parameters and
        /// enablement play no part here.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other) {
            InterfaceSelectionViewModelData otherData = other as InterfaceSelectionViewModelData;
            if ((object)otherData == null) {
                return ((ConstantTable.bv(0) != 0));
            }
            if (HasAmpDim == otherData.HasAmpDim && HasLineSwitch == otherData.HasLineSwitch) {
                return (Has1To10V == otherData.Has1To10V);
            }
            return ((ConstantTable.bv(0) != 0));
        }

        /// <summary>
        /// Sealed, so the virtual call made from both constructors cannot reach a subclass
        /// override. Each entry uses the same resource string as both dictionary key and parameter
        /// name.
        /// </summary>
        public sealed override void InitializeParameterDictionary() {
            base.Parameters = new Dictionary<string, Parameter> () {
            	{ InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedDimmingCurve, new Parameter<int>(InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedDimmingCurve, Strings.LocalizedStringFour) }, 
            	{ InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedInterface, new Parameter<int>(InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedInterface, Strings.LocalizedStringFive) }
            };
        }

        /// <summary>
        /// Only the public constructor calls this; the copy constructor sets no bounds or starting
        /// values of its own.
        /// </summary>
        private void InitializeParameterDefaults() {
            Parameter<int> selectedInterface = (Parameter<int>)base.Parameters[InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedInterface];
            selectedInterface.Min = ConstantTable.bv(0);
            selectedInterface.Max = ConstantTable.bv(10);
            selectedInterface.Value = ConstantTable.bv(0);
            Parameter<int> selectedDimmingCurve = (Parameter<int>)base.Parameters[InterfaceSelectionViewModelData.InterfaceSelectionParameters.SelectedDimmingCurve];
            selectedDimmingCurve.Min = ConstantTable.bv(0);
            selectedDimmingCurve.Max = ConstantTable.bv(1);
            selectedDimmingCurve.Value = ConstantTable.bv(0);
            HasAmpDim = ConstantTable.bv(0) != 0;
            Has1To10V = ConstantTable.bv(0) != 0;
            HasLineSwitch = ConstantTable.bv(0) != 0;
        }
    }
}
