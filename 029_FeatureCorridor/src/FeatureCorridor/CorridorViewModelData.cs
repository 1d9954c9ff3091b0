/*
 * Holds the corridor feature's editable settings as six integer parameters in the base class's
 * Parameters dictionary, plus two flags. InitializeParameterDictionary builds the dictionary, and
 * the public constructor then fills in each parameter's limits and starting value from
 * ConstantTable, so it has to run after the dictionary exists. Clone, Copy and the device
 * comparison handle ProlongTimeInfinite themselves. They pass the parameter values to the base
 * class's Copy and EqualsWithParams.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeatureCorridor
{
    public class CorridorViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Each key is used both as the dictionary key and as the name given to the
        /// Parameter&lt;int&gt; built for it, so the typed properties and the constructor look up
        /// the same entries.
        /// </summary>
        private static class ParameterNames
        {
            public static string NormalLevelKey { get { return "NormalLevel"; } }
            public static string BackGroundLevelKey { get { return "BackGroundLevel"; } }
            public static string ProlongTimeKey { get { return "ProlongTime"; } }
            public static string FadeTimeKey { get { return "FadeTime"; } }
            public static string ActivationTimeKey { get { return "ActivationTime"; } }
            public static string FadeDelayTimeKey { get { return "FadeDelayTime"; } }
        }

        /// <summary>
        /// Both factors are read once per instance from ConstantTable; they are public, but nothing
        /// in this class reads them.
        /// </summary>
        public readonly int DELAY_TIME_MULTIPLY_FACTOR = ConstantTable.GetRangeValue(16);
        public readonly int PROLONG_TIME_MULTIPLY_FACTOR = ConstantTable.GetRangeValue(16);

        public CorridorViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must come first: the casts below index Parameters by key and would fail if the
            // entries did not exist yet.
            this.InitializeParameterDictionary();
            this._enabled = ConstantTable.GetRangeValue(2) != 0;
            ((Parameter<int>)this.Parameters[ParameterNames.NormalLevelKey]).Min = ConstantTable.GetRangeValue(17);
            ((Parameter<int>)this.Parameters[ParameterNames.NormalLevelKey]).Max = ConstantTable.GetRangeValue(6);
            ((Parameter<int>)this.Parameters[ParameterNames.NormalLevelKey]).Value = ConstantTable.GetRangeValue(6);
            ((Parameter<int>)this.Parameters[ParameterNames.BackGroundLevelKey]).Min = ConstantTable.GetRangeValue(17);
            ((Parameter<int>)this.Parameters[ParameterNames.BackGroundLevelKey]).Max = ConstantTable.GetRangeValue(6);
            ((Parameter<int>)this.Parameters[ParameterNames.BackGroundLevelKey]).Value = ConstantTable.GetRangeValue(18);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeTimeKey]).Min = ConstantTable.GetRangeValue(1);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeTimeKey]).Max = ConstantTable.GetRangeValue(8);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeTimeKey]).Value = ConstantTable.GetRangeValue(19);
            ((Parameter<int>)this.Parameters[ParameterNames.ProlongTimeKey]).Min = ConstantTable.GetRangeValue(1);
            ((Parameter<int>)this.Parameters[ParameterNames.ProlongTimeKey]).Max = ConstantTable.GetRangeValue(6);
            ((Parameter<int>)this.Parameters[ParameterNames.ProlongTimeKey]).Value = ConstantTable.GetRangeValue(20);
            ((Parameter<int>)this.Parameters[ParameterNames.ActivationTimeKey]).Min = ConstantTable.GetRangeValue(1);
            ((Parameter<int>)this.Parameters[ParameterNames.ActivationTimeKey]).Max = ConstantTable.GetRangeValue(6);
            ((Parameter<int>)this.Parameters[ParameterNames.ActivationTimeKey]).Value = ConstantTable.GetRangeValue(21);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeDelayTimeKey]).Min = ConstantTable.GetRangeValue(1);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeDelayTimeKey]).Max = ConstantTable.GetRangeValue(5);
            ((Parameter<int>)this.Parameters[ParameterNames.FadeDelayTimeKey]).Value = ConstantTable.GetRangeValue(1);
            // Set after the limits. This flag lives outside Parameters, so Copy and
            // EqualsViewModelFromDevice copy and compare it separately.
            this.ProlongTimeInfinite = ConstantTable.GetRangeValue(1) != 0;
        }

        /// <summary>
        /// Backs Clone. It builds a fresh dictionary so the clone gets its own Parameter objects,
        /// which base.Copy then fills from the source. Calling base.Copy rather than this.Copy
        /// means no InvokeViewModelChanged is raised while cloning.
        /// </summary>
        private CorridorViewModelData(CorridorViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.HasFadeDelayTime = model.HasFadeDelayTime;
            this.ProlongTimeInfinite = model.ProlongTimeInfinite;
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Set only by the copy constructor in this class; the public constructor leaves it false.
        /// </summary>
        public bool HasFadeDelayTime { get; set; }

        public bool ProlongTimeInfinite { get; set; }

        /// <summary>
        /// The casts in these accessors hold because InitializeParameterDictionary creates every
        /// entry as Parameter&lt;int&gt;; storing another Parameter type under one of these keys
        /// would make them throw InvalidCastException.
        /// </summary>
        public Parameter<int> NormalLevel
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.NormalLevelKey]; }
        }

        public Parameter<int> BackGroundLevel
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.BackGroundLevelKey]; }
        }

        public Parameter<int> FadeTime
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.FadeTimeKey]; }
        }

        public Parameter<int> ProlongTime
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.ProlongTimeKey]; }
        }

        public Parameter<int> ActivationTime
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.ActivationTimeKey]; }
        }

        public Parameter<int> FadeDelayTime
        {
            get { return (Parameter<int>)this.Parameters[ParameterNames.FadeDelayTimeKey]; }
        }

        public override object Clone()
        {
            return new CorridorViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable,
            bool compareConfiguration)
        {
            CorridorViewModelData model = other as CorridorViewModelData;

            // If other is null or not a CorridorViewModelData, model is null and
            // model?.ProlongTimeInfinite is null. The lifted != then gives true, so the method
            // returns false before any parameter is compared.
            if (this.ProlongTimeInfinite != model?.ProlongTimeInfinite)
                return false;

            // The base class's EqualsWithParams compares the parameters and applies the enable and
            // configuration switches.
            return this.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            CorridorViewModelData corridorViewModel = model as CorridorViewModelData;

            // Both null and any other FeatureViewModel type end up here, because the as cast
            // yields null for either.
            if (corridorViewModel == null)
            {
                throw new ArgumentException("Input param are null");
            }

            this.ProlongTimeInfinite = corridorViewModel.ProlongTimeInfinite;
            base.Copy(corridorViewModel);
            // The change notification is raised only after the flag and the parameter values are
            // both in place.
            this.InvokeViewModelChanged(ConstantTable.GetRangeValue(1) != 0);
        }

        /// <summary>
        /// Sealed because both constructors call it. It replaces the whole dictionary, so limits
        /// and values set on the old Parameter objects are lost if it is called again. ProlongTime,
        /// ActivationTime and FadeDelayTime get a seconds unit; the two levels and FadeTime have
        /// none.
        /// </summary>
        public override sealed void InitializeParameterDictionary()
        {
            this.Parameters = new Dictionary<string, FeatureGenerics.ViewModel.Parameter>()
                {
                    { ParameterNames.NormalLevelKey, new Parameter<int>(ParameterNames.NormalLevelKey, Strings.NormalLevelLabel) },
                    { ParameterNames.BackGroundLevelKey, new Parameter<int>(ParameterNames.BackGroundLevelKey, Strings.BackGroundLevelLabel) },
                    { ParameterNames.FadeTimeKey, new Parameter<int>(ParameterNames.FadeTimeKey, Strings.FadeTimeLabel) },
                    { ParameterNames.ProlongTimeKey, new Parameter<int>(ParameterNames.ProlongTimeKey, Strings.ProlongTimeLabel) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Seconds } },
                    { ParameterNames.ActivationTimeKey, new Parameter<int>(ParameterNames.ActivationTimeKey, Strings.ActivationTimeLabel) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Seconds } },
                    { ParameterNames.FadeDelayTimeKey, new Parameter<int>(ParameterNames.FadeDelayTimeKey, Strings.FadeDelayTimeLabel) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Seconds } }
                };
        }
    }
}
