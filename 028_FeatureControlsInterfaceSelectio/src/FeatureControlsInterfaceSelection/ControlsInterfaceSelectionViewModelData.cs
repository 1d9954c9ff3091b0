namespace FeatureControlsInterfaceSelection
{
    using FeatureGenerics.ViewModel;
    using System.Collections.Generic;
    using System.Linq;
    using Utility;

    public partial class ControlsInterfaceSelectionViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlsInterfaceSelectionViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">The feature Id.</param>
        /// <param name="readableName">The name of the feature.</param>
        /// <param name="featureVersion">Newly created viewModels should have the correct current version - default is 1.</param>
        /// <param name="featureIdExtension">Feature Id extension.</param>
        public ControlsInterfaceSelectionViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The parameter dictionary must exist before the defaults are set, because
            // SetDefaultValues reads the selected interface parameter from it.
            this.InitializeParameterDictionary();
            this.SetDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlsInterfaceSelectionViewModelData"/> class from model data.
        /// </summary>
        /// <param name="model">Controls interface selection data.</param>
        private ControlsInterfaceSelectionViewModelData(ControlsInterfaceSelectionViewModelData model)
                    : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The override flag is not held in the parameter dictionary, so it is copied by hand;
            // base.Copy only fills parameters.
            this.HasOverrideFunctionality = model.HasOverrideFunctionality;
            // A fresh dictionary is built first so that base.Copy writes into this instance's own
            // parameters and not into those of the source model.
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Plain property outside the parameter dictionary, so Copy does not carry it over; only
        /// the cloning constructor does.
        /// </summary>
        public bool HasOverrideFunctionality { get; set; }

        /// <summary>
        /// Gets or sets the integer selected interface parameter.
        /// </summary>
        public Parameter<int> SelectedInterface
        {
            get
            {
                return (Parameter<int>)this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface];
            }

            set
            {
                this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface] = value;
            }
        }

        /// <summary>
        /// Gets the text to be displayed in the dropdown list.
        /// </summary>
        public string SelectedInterfaceText
        {
            get
            {
                var selectedIndex = this.SelectedInterface;
                // A SelectedInterface parameter that was replaced by null gives an empty text
                // instead of failing on Value.
                if (selectedIndex == null)
                {
                    return string.Empty;
                }

                // Guards both ends: the default value -1 and an index at or past the end of the
                // available list give an empty text. For example, with 3 available interfaces only
                // indices 0 to 2 give a name.
                if (this.AvailableInterfaces.Parameters.Count <= this.SelectedInterface.Value || this.SelectedInterface.Value < 0)
                {
                    return string.Empty;
                }

                var featId = this.AvailableInterfaces.Parameters[this.SelectedInterface.Value].Name;
                // The entry name is treated as a feature id; when no long name is known for it,
                // the id itself is shown.
                var longFeatName = FeatureSet.GetLongNameByFeatureId(featId);

                if (longFeatName != null)
                {
                    return longFeatName;
                }

                return featId;
            }
        }

        /// <summary>
        /// Gets or sets a list of available interfaces for selection.
        /// </summary>
        public ContainerParameter<Parameter<string>> AvailableInterfaces
        {
            get
            {
                return (ContainerParameter<Parameter<string>>)this.Parameters[ControlsInterfaceSelectionParameters.AvailableInterfaces];
            }

            set
            {
                this.Parameters[ControlsInterfaceSelectionParameters.AvailableInterfaces] = value;
                ((Parameter<int>)this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface]).Max = value.Parameters.Count - 1;
            }
        }

        /// <summary>
        /// Gets or sets the override interfaces.
        /// </summary>
        public ContainerParameter<Parameter<string>> OverrideInterfaces
        {
            get
            {
                return (ContainerParameter<Parameter<string>>)this.Parameters[ControlsInterfaceSelectionParameters.OverrideInterfaces];
            }

            set
            {
                this.Parameters[ControlsInterfaceSelectionParameters.OverrideInterfaces] = value;
            }
        }

        /// <summary>
        /// Gets or sets the override interface selection.
        /// </summary>
        public ContainerParameter<Parameter<bool>> OverrideInterfacesEnabled
        {
            get
            {
                return (ContainerParameter<Parameter<bool>>)this.Parameters[ControlsInterfaceSelectionParameters.OverrideInterfacesEnabled];
            }

            set
            {
                this.Parameters[ControlsInterfaceSelectionParameters.OverrideInterfacesEnabled] = value;
            }
        }

        /// <summary>
        /// Gets the override interfaces with their values.
        /// </summary>
        public Dictionary<string, bool> OverrideInterfacesWithValues
        {
            get
            {
                var dict = new Dictionary<string, bool>();

                // The two containers are paired by position, so lists of different lengths cannot
                // be matched and give an empty dictionary.
                if (this.OverrideInterfaces.Parameters.Count != this.OverrideInterfacesEnabled.Parameters.Count)
                {
                    return dict;
                }

                for (var i = 0; i < this.OverrideInterfaces.Parameters.Count; i++)
                {
                    // Dictionary.Add throws if the same override value appears twice.
                    dict.Add(this.OverrideInterfaces.Parameters[i].Value, this.OverrideInterfacesEnabled.Parameters[i].Value);
                }

                return dict;
            }
        }

        /// <summary>
        /// Sets available interfaces.
        /// </summary>
        /// <param name="interfaces">List of interfaces.</param>
        /// <returns>True if interfaces are set.</returns>
        public bool SetSelectedInterfaces(List<string> interfaces)
        {
            // An empty detection list leaves the current selection unchanged and counts as
            // success.
            if (!interfaces.Any())
            {
                return true;
            }

            // Several detected interfaces are accepted only when one of them is Dynadim or
            // CodedMains. That one becomes the selection, and all the others are passed on as
            // overrides.
            if (interfaces.Count > 1)
            {
                if (interfaces.Contains(FeatureSet.Dynadim.FeatureId) || interfaces.Contains(FeatureSet.CodedMains.FeatureId))
                {
                    // When both are detected, Dynadim wins.
                    var featId = interfaces.Contains(FeatureSet.Dynadim.FeatureId) ?
                        FeatureSet.Dynadim.FeatureId : FeatureSet.CodedMains.FeatureId;
                    // First throws if the chosen id is not among the available interfaces.
                    this.SetSelectedInterface(
                        this.AvailableInterfaces.Parameters.IndexOf(
                            this.AvailableInterfaces.Parameters.First(s => s.Name == featId)),
                    interfaces.Where(i => i != featId).ToList());

                    // Any other detected interface that has no matching override entry rejects the
                    // whole set. The selection is reset to -1 and both override containers are
                    // cleared, so they stay the same length.
                    if (interfaces.Any(i => this.OverrideInterfaces.Parameters.FindIndex(o => o.Name == i) == -1 && i != featId))
                    {
                        this.SelectedInterface.Value = -1;
                        this.OverrideInterfacesEnabled.Parameters.Clear();
                        this.OverrideInterfaces.Parameters.Clear();
                        return false;
                    }
                }
                else
                {
                    // Several interfaces with neither Dynadim nor CodedMains cannot be resolved,
                    // so the selection is cleared.
                    this.SelectedInterface.Value = -1;
                    return false;
                }
            }
            else
            {
                var s = this.AvailableInterfaces.Parameters.FirstOrDefault(i => i.Name == Utility.FeatureSet.LineSwitch.FeatureId);
                // A detected LineSwitch that is not offered in the available list is shown as the
                // "No Interface detected" entry. That entry must exist, or First throws.
                if (interfaces.First() == Utility.FeatureSet.LineSwitch.FeatureId && s == null)
                {
                    var index = this.AvailableInterfaces.Parameters.IndexOf(
                        this.AvailableInterfaces.Parameters.First(p => p.Name == "No Interface detected"));
                    this.SetSelectedInterface(index, null);
                }
                else
                {
                    // A single detected interface must be present in the available list, or First
                    // throws.
                    var index = this.AvailableInterfaces.Parameters.IndexOf(
                        this.AvailableInterfaces.Parameters.First(a => a.Name == interfaces.First()));
                    this.SetSelectedInterface(index, null);
                }
            }

            return true;
        }

        /// <summary>
        /// Clones the current feature to a new instance.
        /// </summary>
        /// <returns>Object with the clone data.</returns>
        public override object Clone()
        {
            return new ControlsInterfaceSelectionViewModelData(this);
        }

        /// <summary>
        /// Compares the FeatureViewModels between a FeatureViewModel coming from a device compared with the one used in a UI element.
        /// Feature, having only one parameter in a container parameter should assume which value is selected.
        /// </summary>
        /// <param name="other">FeatureViewModel to compare to.</param>
        /// <param name="compareEnable">If astext compare all parameters including enable to find if other is equal or different.</param>
        /// <param name="compareConfiguration">If astext compare all parameters excluding enable to find if other is equal or different.</param>
        /// <returns>True if equal.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var newModel = other as ControlsInterfaceSelectionViewModelData;

            if (newModel == null)
            {
                return false;
            }

            // Only the enable capability, the version and the selected text are compared; the
            // override containers are ignored.
            var eq = base.HasEnabled == newModel.HasEnabled;
            eq &= base.FeatureVersion == newModel.FeatureVersion;

            // When the device reports more than two interfaces, texts are compared only if this
            // model shows "WEB-AC-3.7". That case counts as equal unless the device shows "No
            // Interface detected", and every other selection here is taken as equal.
            if (newModel.AvailableInterfaces.Parameters.Count > 2)
            {
                if (this.SelectedInterfaceText == "WEB-AC-3.7")
                {
                    eq &= newModel.SelectedInterfaceText != "No Interface detected";
                }
            }
            else
            {
                // With two or fewer available interfaces, the displayed texts must match exactly.
                eq &= this.SelectedInterfaceText == newModel.SelectedInterfaceText;
            }

            return eq;
        }

        /// <summary>
        /// Copies a viewModel.
        /// </summary>
        /// <param name="model">ControlsInterfaceSelectionViewModelData to copy.</param>
        public override void Copy(FeatureViewModel model)
        {
            ControlsInterfaceSelectionViewModelData typed = model as ControlsInterfaceSelectionViewModelData;

            if (typed == null)
            {
                // Copying from another feature type is refused rather than copying only part of
                // it.
                throw new System.ArgumentException("Argument is not correct type");
            }

            base.Copy(typed);
            // Raised after the copy so that listeners see the new values.
            base.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initializes the parameter dictionary with all the parameters contained in the Dtc Messages.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The containers start empty; AvailableInterfaces has to be assigned through its
            // setter before SelectedInterface has a real Max.
            var availableInterfaceParam = new ContainerParameter<Parameter<string>>(ControlsInterfaceSelectionParameters.AvailableInterfaces, Strings.LocalizedTextOne);
            // Assigning replaces the whole dictionary, so any parameter objects held before are
            // dropped.
            base.Parameters = new Dictionary<string, Parameter>()
            {
                { ControlsInterfaceSelectionParameters.AvailableInterfaces, availableInterfaceParam },
                { ControlsInterfaceSelectionParameters.SelectedInterface, new Parameter<int>(ControlsInterfaceSelectionParameters.SelectedInterface, Strings.LocalizedTextFour) },
                { ControlsInterfaceSelectionParameters.OverrideInterfaces, new ContainerParameter<Parameter<string>>(ControlsInterfaceSelectionParameters.OverrideInterfaces, Strings.LocalizedTextThree) },
                { ControlsInterfaceSelectionParameters.OverrideInterfacesEnabled, new ContainerParameter<Parameter<bool>>(ControlsInterfaceSelectionParameters.OverrideInterfacesEnabled, Strings.LocalizedTextTwo) },
            };
        }

        /// <summary>
        /// Sets the default values of all the parameters.
        /// </summary>
        private void SetDefaultValues()
        {
            ((Parameter<int>)this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface]).Min = 0;
            ((Parameter<int>)this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface]).Max = 10;
            ((Parameter<int>)this.Parameters[ControlsInterfaceSelectionParameters.SelectedInterface]).Value = -1;
        }
    }
}
