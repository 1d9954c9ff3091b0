/*
 * A data handler variant whose constructor hands both arguments to the base first and then throws
 * ArgumentNullException for a null view model.
 */
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureMtpIndoor;
using System;
using Utility;

class MtpIndoorDataHandler : FeatureDataHandlerBase
{
    public MtpIndoorDataHandler(MTPIndoorViewModel viewModel, IFeatures features) : base(viewModel, features)
    {
        if (viewModel == null)
        {
            throw new ArgumentNullException(nameof(viewModel));
        }
    }
}
