/*
 * Sets up the two data tables that interface-selection features fill. One table holds the selected
 * interface in a single column typed as Interfaces. The other table starts with no columns.
 */
using System.Data;
using CommLayer;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.Scripts;
using Utility.Types;
using Utility;

internal abstract class InterfaceSelectionFeatureBase : FeatureScript
{
    internal InterfaceSelectionFeatureBase(ICommunicationManager commManager)
        : base(commManager)
    {
        // Feature data
        var controlsInterfaceSelectionData = new DataTable();
        FeatureData.Add(FeatureSet.ControlsInterfaceSelection.SelectedInterface, controlsInterfaceSelectionData);
        controlsInterfaceSelectionData.Columns.Add(FeatureSet.ControlsInterfaceSelection.SelectedInterface, typeof(Interfaces));

        var selectedFeatures = new DataTable();
        FeatureData.Add(FeatureSet.ControlsInterfaceSelection.Values, selectedFeatures);
    }

    protected void AddSelectedInterfaceRow( Interfaces selectedInterface )
    {
        // Adds one row whose only value is the selected interface; callers clear the table first
        // so it holds a single result.
        FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface].Rows.Add(selectedInterface);
    }

}
