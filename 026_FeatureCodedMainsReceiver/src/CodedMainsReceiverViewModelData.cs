namespace FeatureCodedMainsReceiver
{
  using System;
  using System.Collections.Generic;
  using Utility;
  using FeatureGenerics.ViewModel;
  using FeatureGenerics;
  /// <summary>
  /// View Model for Coded Mains Receiver.
  /// </summary>
  public class CodedMainsReceiverViewModelData : FeatureViewModel
  {
    /// <summary>
    /// Gets a value that is the Control Output parameter.
    /// Control Output Parameter expected to be between 0-255
    /// </summary> 
    public Parameter<byte> ControlOutput
    {
      // The cast relies on InitializeParameterDictionary registering this key as Parameter<byte>;
      // this throws if the dictionary lacks the key.
      get { return (Parameter<byte>)base.Parameters[FeatureSet.CodedMainsReceiver.ControlOutput]; }
    }


    /// <summary>
    /// CodedMainsReceiverViewModelData constructor.
    /// </summary>
    /// <param name="featureId">Feature Id.</param>
    /// <param name="readableName">Readable name for feature.</param>
    /// <param name="featureVersion">Feature Version.</param>
    public CodedMainsReceiverViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
      // The dictionary must exist before SetInitialValues, which goes through the ControlOutput
      // getter.
      this.InitializeParameterDictionary();
      this.SetInitialValues();
    }

    /// <summary>
    /// Private constructor
    /// </summary>
    /// <param name="model">Model being copied</param>
    private CodedMainsReceiverViewModelData(CodedMainsReceiverViewModelData model)
      : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
    {
      // The clone builds its own parameter dictionary before copying, so it never shares Parameter
      // objects with the source model.
      this.InitializeParameterDictionary();
      base.Copy(model);
    }

    /// <summary>
    /// Sets initial values for when viewmodel is initalized
    /// </summary>
    private void SetInitialValues()
    {
      this.HasEnabled = false;
      this.ControlOutput.Value = (byte)0x00;
      // The range 0x00 to 0xFF covers every byte value, so no byte is rejected by range.
      this.ControlOutput.Max = (byte)0xFF;
      this.ControlOutput.Min = (byte)0x00;
    }

    /// <summary>
    /// Initializes the parameter dictionary.
    /// </summary>
    public override sealed void InitializeParameterDictionary()
    {
      base.Parameters = new Dictionary<string, Parameter>
      {
        { FeatureSet.CodedMainsReceiver.ControlOutput, new Parameter<byte>(FeatureSet.CodedMainsReceiver.ControlOutput, Strings.ControlOutputText) }
      };
    }


    /// <summary>
    /// Creates a clone of the Coded Mains Receiver ViewModel.
    /// </summary>
    /// <returns>Returns a clone of Coded Mains Receiver ViewModel.</returns>
    public override object Clone()
    {
      // Uses the private copy constructor, which skips SetInitialValues and takes all values from
      // this model.
      return new CodedMainsReceiverViewModelData(this);
    }


    /// <summary>
    /// Copy method for Coded Mains Receiver ViewModel.
    /// </summary>
    /// <param name="model">View Model that has values to be assigned.</param>
    public override void Copy(FeatureViewModel model)
    {
      CodedMainsReceiverViewModelData other = model as CodedMainsReceiverViewModelData;

      if (other == null)
      {
        // Copying from another feature's model is refused, because its parameter set would not
        // match.
        throw new ArgumentException("Model must be Coded Mains Receiver View Model Data!");
      }

      base.Copy(model);

      this.InvokeViewModelChanged(false);
    }


    public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
    {
      CodedMainsReceiverViewModelData otherViewModel = other as CodedMainsReceiverViewModelData;

      if (otherViewModel == null)
      {
        return false;
      }

      // A model of another type is never equal; otherwise the base parameter comparison decides.
      return this.EqualsWithParams(otherViewModel, compareEnable, compareConfiguration);
    }
  }
}
