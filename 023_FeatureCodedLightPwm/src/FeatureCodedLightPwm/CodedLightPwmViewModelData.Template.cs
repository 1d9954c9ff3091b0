namespace FeatureCodedLightPwm
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using FeatureGenerics.Annotation;
    using FeatureGenerics.ViewModel;
    using FeatureGenerics.Xml;
    using Serialize.Linq.UtilityNS;
    using FeatureGenerics.Helpers;

    using Resources = global::FeatureCodedLightPwm.Properties.Resources;


    // ==========================================================================
    // 
    // ViewModel as DataTransferObject for WCF
    // 
    // ==========================================================================

    /// <summary>ViewModel Class with all relevant information.
    /// <para>This ViewModel has a 1-step depth, so you may use referenced classes,
    /// such as <see cref="DialogType"/> as long as they are simple.</para>
    /// <para>Do NOT try to reference another ViewModel class!</para>
    /// If you decide to use one of the predefined types shipped with this library item
    /// then you may find the view painted as well.
    /// <para>
    /// <c>FixedLenghtAttribute</c> has a special meaning. In actual implementations
    /// fixed length is not used. In patches and entire flashs, <c>FixedLenghtAttribute</c>
    /// determines the size of these entities, because string and generic length arrays
    /// may end up with dynamic length that cannot be found in XAML designs.
    /// </para>
    /// <para>Always good to use 1..99 for fixed lenghts!</para>
    /// <para>
    /// <c>FixedLenghtAttribute</c> has also a special meaning for <c>bool</c> type.
    /// You may use & combine all values of the following table to form
    /// one byte in the channel.
    /// </para>
    /// <para>
    /// Use <code>DiagnosticsViewModel.Instance.LogSnippet(sourceCode Graph nr 45);</code>
    /// to generate a source snippet that can be put into the work-in-progress library document
    /// that comes with this solution.
    /// </para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CodedLightPwmViewModel", Namespace = "http://schemas.datacontract.org/2004/07/FeatureCodedLightPwm", IsNullable = false)]
    public partial class CodedLightPwmViewModelData : FeatureViewModel
    {
        #region Fields and Properties
 
        // begin field body
        private bool lightEnabled;
        private byte lightPwm;
        // End field body
        // ========================================================================

        // begin setup properties section
        /// <summary>Relevant information for the current class.</summary>
        [EditableAttribute(true, "Code n' Crash/Unsigned16", "FixedSized", new object[] {
            "25"})]
        [FixedLengthAttribute(25)]
        public bool LightEnabled {
            get {
                return this.lightEnabled;
            }
            set {
                this.lightEnabled = value;
                this.InvokePropertyChanged("LightEnabled");
            }
        }

        /// <summary>Relevant information for the current class.</summary>
        [EditableAttribute(true, "Code n' Crash/Unsigned8", "FixedSized", new object[] {
            "200"})]
        [FixedLengthAttribute(200)]
        public byte LightPwm {
            get {
                return this.lightPwm;
            }
            set {
                this.lightPwm = value;
                this.InvokePropertyChanged("LightPwm");
            }
        }
        // End setup properties section
        // ========================================================================

        #endregion


        #region Constructors

        /// <summary>
        /// MVVM viewmodel constructor
        /// </summary>
        /// <param name="featureId">unique identifier for this feature</param>
        /// <param name="readableName">human readable name for this feature (plain text)</param>
        /// <param name="featureVersion">version of the class (default is 1)</param>
        /// <param name="featureIdExtension">count number
        /// This parameter is useful when the number of instances of this specific Class exceed 1.
        /// Use null for singleton classes.
        /// </param>
        public CodedLightPwmViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
                : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // begin setup properties init
            this.LightEnabled = false;
            this.LightPwm = (byte)00;
            // End setup properties init
        }

        #endregion

        #region Specials for the view

        /// <summary>
        /// Returns an estimate of how often the listed properties may change during usage.
        /// This is used for a more smooth background communication when using low-bandwith
        /// data channels such as sms or bluetooth.
        /// </summary>
        /// <param name="propertyName">the property taken from <see cref="INotifyPropertyChanged"/></param>
        /// <param name="p">the factor in 'percent'.</param>
        /// <returns>true if yes, no when this property is expected to be invariant when in use after
        /// the basic setup phase</returns>
        public override bool IsSetupParameter(string propertyName, out byte p)
        {
            bool retVal = true;
            p = 20;
            switch(propertyName)
            {
                case "Name":
                case "LightEnabled":
                p = 0;
                break;

                case "Height":
                case "Width":
                break;

                default:
                retVal = false;
                break;
            }
            return retVal;
        }
        #endregion
    }
}
