/*
 * Defines the view model for a feature with two parameters: a bool that switches occupancy sharing
 * and a byte that picks a group light behavior. Both live in the base class's Parameters
 * dictionary under keys from FeatureSet.OsGlb, and the two properties read them back by key with a
 * cast to the typed parameter. A new instance builds that dictionary first and then either applies
 * fixed defaults or copies the values of another instance. Copy and the device comparison accept
 * only this same view model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureOsGlb
{
    public class OsGlbViewModelData : FeatureViewModel
    {
        #region Constructors

        public OsGlbViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the defaults step, which looks up both entries by
            // key.
            InitializeParameterDictionary();
            InitializeDefaultParameterValues();
        }

        public OsGlbViewModelData(OsGlbViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Copying replaces the defaults step, so the new instance gets its values from the
            // source model.
            InitializeParameterDictionary();
            base.Copy(model);
        }

        #endregion

        #region Parameters

        #region Configure

        public Parameter<bool> OccupancySharingEnabled
        {
            get
            {
                return (Parameter<bool>)Parameters[FeatureSet.OsGlb.OccupancySharingEnabled];
            }
        }

        public Parameter<byte> GroupLightBehavior
        {
            get
            {
                return (Parameter<byte>)Parameters[FeatureSet.OsGlb.GroupLightBehavior];
            }
        }

        #endregion
        #endregion

        #region public virtual

        public override object Clone()
        {
            return new OsGlbViewModelData(this);
        }

        public override void Copy(FeatureViewModel model)
        {
            // Any model of another type, or null, fails this cast and raises an ArgumentException.
            var temp = model as OsGlbViewModelData;
            if (null == temp)
            {
                throw new ArgumentException(ResourceStrings.GetString(31272));
            }

            base.Copy(model);

            // Raises the change notification after the base copy, passing false.
            InvokeViewModelChanged(false);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var temp = other as OsGlbViewModelData;
            if (null == temp)
            {
                throw new ArgumentException(ResourceStrings.GetString(31272));
            }

            return EqualsWithParams(temp, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Sealed, so the constructors that call it always run this version.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>()
            {
                { FeatureSet.OsGlb.OccupancySharingEnabled, new Parameter<bool>(FeatureSet.OsGlb.OccupancySharingEnabled, Strings.OccupancySharingLabel) },
                { FeatureSet.OsGlb.GroupLightBehavior, new Parameter<byte>(FeatureSet.OsGlb.GroupLightBehavior, Strings.GroupLightBehaviorLabel) }
            };
        }

        #endregion

        #region Private methods

        private void InitializeDefaultParameterValues()
        {
            // Occupancy sharing starts on, and group light behavior is limited to the first and
            // second keys of the defaults table as enumerated. With keys 0 and 1 that gives Min 0,
            // Value 0 and Max 1.
            HasEnabled = false;

            ((Parameter<bool>)Parameters[FeatureSet.OsGlb.OccupancySharingEnabled]).Value = true;
            ((Parameter<byte>)Parameters[FeatureSet.OsGlb.GroupLightBehavior]).Min = (byte)OsGlbViewModelDefaults.GroupLightBehavior.Keys.ElementAt(0);
            ((Parameter<byte>)Parameters[FeatureSet.OsGlb.GroupLightBehavior]).Value = (byte)OsGlbViewModelDefaults.GroupLightBehavior.Keys.ElementAt(0);
            ((Parameter<byte>)Parameters[FeatureSet.OsGlb.GroupLightBehavior]).Max = (byte)OsGlbViewModelDefaults.GroupLightBehavior.Keys.ElementAt(1);
        }

        #endregion
    }
}
