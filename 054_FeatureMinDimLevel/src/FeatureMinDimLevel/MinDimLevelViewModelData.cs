/*
 * Holds one percentage parameter, the minimum dim level, which starts at 0 within the range 0 to
 * 100 while the feature starts disabled. It also carries a flag that records whether a device
 * supplied the parameter's lower bound. Both constructors build the parameter dictionary before
 * anything reads it. Cloning goes through a private copy constructor, and device comparison hands
 * off to the generic parameter comparison once the type matches.
 */
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureMinDimLevel
{
    public class MinDimLevelViewModelData : FeatureViewModel
    {
        private const int _maxMinDimLevelValue = 100;

        #region Properties

        /// <summary>
        /// MinDimLevelValidator sets this to true when the device reports a minimum dim level;
        /// nothing in this class sets it back.
        /// </summary>
        public bool HadDeviceParameter { get; set; }

        public Parameter<int> MinDimLevelValue => (Parameter<int>)Parameters[ParameterKeys.MinDimLevelParameterKey];

        #endregion

        #region Constructors

        public MinDimLevelViewModelData( string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null )
            : base( featureId, readableName, featureVersion, featureIdExtension )
        {
            InitializeParameterDictionary();

            // Starts disabled; the parameter below gets Min 0 (ushort.MinValue), Max 100 and value
            // 0.
            _enabled = false;

            ((Parameter<int>)Parameters[ParameterKeys.MinDimLevelParameterKey]).Min = ushort.MinValue;
            ((Parameter<int>)Parameters[ParameterKeys.MinDimLevelParameterKey]).Max = _maxMinDimLevelValue;

            ((Parameter<int>)Parameters[ParameterKeys.MinDimLevelParameterKey]).Value = 0;
        }

        private MinDimLevelViewModelData( MinDimLevelViewModelData model )
            : base( model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension )
        {
            // A new dictionary is built before FeatureViewModel.Copy fills it, so the clone does
            // not hold the source's dictionary. Calling base.Copy directly skips this class's
            // override, so no change event is raised.
            InitializeParameterDictionary();

            base.Copy( model );
        }

        #endregion

        #region Methods

        public override object Clone()
        {
            return new MinDimLevelViewModelData( this );
        }

        public override bool EqualsViewModelFromDevice( FeatureViewModel other, bool compareEnable, bool compareConfiguration )
        {
            // A null or differently typed model fails this pattern test and compares as unequal.
            if ( !( other is MinDimLevelViewModelData viewModel ) )
            {
                return false;
            }

            return EqualsWithParams( other,
                                     compareEnable,
                                     compareConfiguration );
        }

        /// <summary>
        /// Copies the view model parameters.
        /// </summary>
        /// <param name="model">
        /// The incoming parameter that will be used to update the existing one.
        /// </param>
        public override void Copy( FeatureViewModel model )
        {
            base.Copy( model );

            InvokeViewModelChanged( true );
        }

        /// <summary>
        /// Sealed, so the calls from both constructors always run this version; it replaces any
        /// existing dictionary with a single MinDimLevelValue entry shown in percent.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterKeys.MinDimLevelParameterKey, new Parameter<int>( ParameterKeys.MinDimLevelParameterKey, Strings.MinDimLevelDisplayName ) { Unit = FeatureGenericStrings.ViewModel_Percentage } }
            };
        }

        #endregion

        private static class ParameterKeys
        {
            /// <summary>
            /// The same string serves as both the dictionary key and the parameter's name.
            /// </summary>
            public static string MinDimLevelParameterKey => "MinDimLevelValue";
        }
    }
}
