using System.Collections.Generic;
using System.Linq;
using FeatureAlo;
using FeatureAloMin;
using FeatureGenerics;
using Utility;

namespace FeaturesHandler.MasterFeatureHandler;

/// <summary>
/// Coordinates the light-output setting (Alo) with its minimum-output setting (AloMin) so a write
/// never sets the output below the minimum already on the device.
/// </summary>
public class AloAloMinMasterFeatureHandler : MasterFeatureHandlerBase
{
    private IFeatureInfo _aloMinFeatureInfo = null!;
    private bool _writeAloMinWithoutAlo;
    protected override IEnumerable<IFeatureInfo> GetFeatureInfosToHandle(bool ignoreWrittenFeatures = false,
        bool ignoreSoftwareOnlyFeatures = false)
    {
        bool Selector(IFeatureInfo f)
        {
            return (!ignoreWrittenFeatures || !f.IsWrittenToDevice) &&
                   (!ignoreSoftwareOnlyFeatures || !f.IsSoftwareOnlyFeature) &&
                   f.Selected;
        }

        _writeAloMinWithoutAlo = false;
        // Sorting on a bool descending puts AloMin first, so when both are selected the minimum is
        // written before the output level.
        return FeatureInfos.Where(Selector)
            .OrderByDescending(f => f.FeatureSettings.FeatureId == FeatureSet.AloMin.FeatureId);
    }

    protected override void HandleNextFeatureInfo(LinkedListNode<IFeatureInfo> feature)
    {
        if (feature.Value == null) return;
        var featureInfo = feature.Value;
        CurrentFeatureInfoHandled = featureInfo;
        if (Status == CommLayerInterface.ReadWriteStatus.Reading)
        {
            featureInfo.DataHandlerFacade.Read();
            return;
        }

        if (Status == CommLayerInterface.ReadWriteStatus.WritingAndVerifying ||
            Status == CommLayerInterface.ReadWriteStatus.Recovering ||
            Status == CommLayerInterface.ReadWriteStatus.Writing)
        {
            // Only Alo is being written while an AloMin feature exists, so the device's current
            // minimum must be read first to validate the requested level.
            if (featureInfo.FeatureSettings.FeatureId == FeatureSet.Alo.FeatureId &&
                FeatureInfosToHandle.All(f => f.FeatureSettings.FeatureId != FeatureSet.AloMin.FeatureId) &&
                FeatureInfos.Any(f => f.FeatureSettings.FeatureId == FeatureSet.AloMin.FeatureId))
            {
                _writeAloMinWithoutAlo = true;
                _aloMinFeatureInfo = FeatureInfos.First(f => f.FeatureSettings.FeatureId == FeatureSet.AloMin.FeatureId);
                // Swap the completion handler so this read goes to the check in Communicated
                // instead of finishing the action.
                _aloMinFeatureInfo.DataHandlerFacade.ReadDone -= CommunicationDone;
                _aloMinFeatureInfo.DataHandlerFacade.ReadDone += Communicated;
                _aloMinFeatureInfo.DataHandlerFacade.Read();
                return;
            }

            Write(featureInfo);
        }
        else
        {
            if (Status == CommLayerInterface.ReadWriteStatus.Verifying)
                featureInfo.DataHandlerFacade.Verify();
            else if (Status == CommLayerInterface.ReadWriteStatus.Resetting)
                featureInfo.DataHandlerFacade.Reset();
        }
    }

    protected override void InvokeViewModelChanges()
    {
        if (!_writeAloMinWithoutAlo)
        {
            base.InvokeViewModelChanges();
            return;
        }

        // Only Alo was handled, so only its view model is refreshed; the AloMin read must not
        // count as a user action.
        FeatureInfosToHandle.First(f => f.FeatureSettings.FeatureId == FeatureSet.Alo.FeatureId)
            .ViewModel.InvokeViewModelChanged(true);
        InvokeActionDone();
    }

    private void Communicated(object? sender, ResultEventArgs e)
    {
        // Restore the normal handler before anything else, so later AloMin reads complete through
        // the base flow again.
        _aloMinFeatureInfo.DataHandlerFacade.ReadDone -= Communicated;
        _aloMinFeatureInfo.DataHandlerFacade.ReadDone += CommunicationDone;
        if (e.Success == Success.Ok)
        {
            var featureInfo = CurrentFeatureInfoHandled;
            var aloViewModel = (AloViewModel)featureInfo.ViewModel;
            var aloMinViewModel = (AloMinViewModel)_aloMinFeatureInfo.ViewModel;
            // Reject when the device minimum exceeds the requested level, e.g. minimum 30 against
            // level 20.
            if (aloMinViewModel.AloMinValue.Value > aloViewModel.AloValue.Value)
            {
                e.Success = Success.Failure;
                e.Message = MasterFeatureHandlerStrings.AloValueLowerThenAloMinValue;
                CommunicationDone(this, e);
            }
            else
                Write(featureInfo);
        }
        else
            CommunicationDone(this, e);
    }

    private void Write(IFeatureInfo featureInfo)
    {
        // Plain Writing never verifies; other write states verify when verification or recovery is
        // active.
        if (Status != CommLayerInterface.ReadWriteStatus.Writing && (WriteAndVerify || RecoveryExecuting))
            featureInfo.DataHandlerFacade.WriteAndVerify();
        else
            featureInfo.DataHandlerFacade.Write();
    }
}
