/*
 * Declares the lamp operations the concrete script supplies: internal entry points to list, read
 * and select lamps, plus protected hooks that store rows, reload types, read the selected lamp
 * bank and send the set command.
 */
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility.Types;

internal abstract class LampSelectionScriptBase : FeatureScript
{
    /// <summary>
    /// Passes a null cancellation token to FeatureScript.
    /// </summary>
    internal LampSelectionScriptBase(ICommunicationManager commManager) : base(commManager, (CancellationToken)null)
    {
    }

    internal abstract void RetrieveAvailableLamps(NetworkNode node);

    internal abstract void RetrieveSelectedLamp(NetworkNode node);

    internal abstract void SelectLamp(int selectedLampId, int selectedLampVersion, NetworkNode node);

    protected abstract void AddAvailableLamp(int lampNumber, string lampType, int lampVersion);

    protected abstract void AddSelectedLamp(int selectedLampId, int selectedLampVersion);

    protected abstract void ReloadLampTypes(NetworkNode node);

    protected abstract void ReadSelectedLampBank(NetworkNode node);

    protected abstract void SendSetLampCommand(int lampId, int lampVersion, NetworkNode node);
}
