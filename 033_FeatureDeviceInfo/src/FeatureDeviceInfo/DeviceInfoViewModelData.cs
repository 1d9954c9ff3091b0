/*
 * Holds six string parameters describing a device (model, label, order code and three LED codes)
 * in a keyed parameter dictionary. The public constructor builds the dictionary, sets starting
 * values, and for version 0 also sets Max/Min strings. It then runs ValidateAndCorrect and assigns
 * the ModelValidators delegates. Clone goes through the private copy constructor, which rebuilds
 * the dictionary and copies values from the source without running UpdateValidationRules. The
 * shortcut properties index the dictionary by key, so they work only after
 * InitializeParameterDictionary has run.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using Utility;
using FeatureGenerics.ViewModel;
using Parameter = FeatureGenerics.ViewModel.Parameter;

namespace FeatureDeviceInfo
{
    public class DeviceInfoViewModelData : FeatureViewModel
    {
        #region Constructors

        public DeviceInfoViewModelData(string featureId, string readableName,
			int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			// The dictionary must exist before UpdateValidationRules, because every shortcut it
			// uses looks up a key in Parameters.
			InitializeParameterDictionary();

			UpdateValidationRules(featureVersion);

			ValidateModelDelegate = ModelValidators.ValidateViewModel;
			CorrectModelDelegate = ModelValidators.CorrectViewModel;
		}

		private DeviceInfoViewModelData(DeviceInfoViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			ValidateModelDelegate = ModelValidators.ValidateViewModel;
			CorrectModelDelegate = ModelValidators.CorrectViewModel;

			InitializeParameterDictionary();
			// This calls base.Copy directly rather than the override, so cloning does not raise
			// InvokeViewModelChanged.
			base.Copy(model);
		}

		#endregion

		#region Shortcuts

		/// <summary>
		/// Each shortcut looks up its key and casts the entry to Parameter&lt;string&gt;. A missing
		/// key or a different parameter type throws at access time.
		/// </summary>
		public Parameter<string> DeviceModel => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.DeviceModel];
		public Parameter<string> DeviceLabel => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.DeviceLabel];
		public Parameter<string> OrderCode => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.OrderCode];
		public Parameter<string> LedRefBinCode => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.LedReferenceBinCode];
		public Parameter<string> LedColorCode => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.LedColorCode];
		public Parameter<string> LedBinCode => (Parameter<string>)Parameters[Utility.FeatureSet.DeviceInfo.LedBinCode];

		#endregion

		#region Methods

		public override object Clone()
		{
		    return new DeviceInfoViewModelData(this);
		}

		public override void Copy(FeatureViewModel model)
		{
			base.Copy(model);
			// Unlike the copy made during cloning, an explicit Copy notifies listeners once all
			// values have been taken over.
			InvokeViewModelChanged(true);
		}

		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			var otherViewModelData = other as DeviceInfoViewModelData;
			// Returns false for null or any other view model type. Otherwise EqualsWithParams does
			// the comparison with the two flags.
			return otherViewModelData != null && EqualsWithParams(otherViewModelData, compareEnable, compareConfiguration);
		}

		/// <summary>
		/// Sealed because both constructors call it, so a derived class cannot change which entries
		/// exist before the shortcuts use them.
		/// </summary>
		public sealed override void InitializeParameterDictionary()
		{
			Parameters = new Dictionary<string, Parameter>
			{
				{ Utility.FeatureSet.DeviceInfo.DeviceModel, new Parameter<string>(Utility.FeatureSet.DeviceInfo.DeviceModel, Strings.DeviceModelText) },
				{ Utility.FeatureSet.DeviceInfo.DeviceLabel, new Parameter<string>(Utility.FeatureSet.DeviceInfo.DeviceLabel, Strings.DeviceLabelText) },
				{ Utility.FeatureSet.DeviceInfo.OrderCode, new Parameter<string>(Utility.FeatureSet.DeviceInfo.OrderCode, Strings.OrderCodeText) },
				{ Utility.FeatureSet.DeviceInfo.LedReferenceBinCode, new Parameter<string>(Utility.FeatureSet.DeviceInfo.LedReferenceBinCode, Strings.LedReferenceBinCodeText) },
				{ Utility.FeatureSet.DeviceInfo.LedColorCode, new Parameter<string>(Utility.FeatureSet.DeviceInfo.LedColorCode, Strings.LedColorCodeText) },
				{ Utility.FeatureSet.DeviceInfo.LedBinCode, new Parameter<string>(Utility.FeatureSet.DeviceInfo.LedBinCode, Strings.LedBinCodeText) }
			};
		}

		/// <summary>
		/// Order code starts as "N/A", the same literal as DeviceInfoViewModelDefaults.OrderCode.
		/// The other five parameters start empty.
		/// </summary>
		void UpdateValidationRules(int featureVersion)
		{
			DeviceModel.Value = string.Empty;
			DeviceLabel.Value = string.Empty;
			OrderCode.Value = "N/A";
			LedRefBinCode.Value = string.Empty;
			LedColorCode.Value = string.Empty;
			LedBinCode.Value = string.Empty;

		    // Only version 0 gets Max/Min bounds. For example, DeviceModel gets "0" to "64". Other
		    // versions, including the default 1, keep whatever bounds the Parameter constructor
		    // gives.
		    if (featureVersion == 0)
		    {
		        DeviceModel.Max = "64";
		        DeviceModel.Min = "0";
		        DeviceLabel.Max = "64";
		        DeviceLabel.Min = "0";
		        OrderCode.Max = "10";
		        OrderCode.Min = "0";
		        LedRefBinCode.Max = "11";
		        LedRefBinCode.Min = "0";
		        LedColorCode.Max = "10";
		        LedColorCode.Min = "0";
		        LedBinCode.Max = "11";
		        LedBinCode.Min = "0";
		    }

            ValidateAndCorrect();
		}

		#endregion
    }
}
