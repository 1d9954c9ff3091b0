namespace FeatureControlsInterfaceSelection
{
    using System.Collections.Generic;

    public partial class ControlsInterfaceSelectionViewModelData
    {
        /// <summary>
        /// Selects the available interface at the index; with a list of override interfaces, exactly
        /// those overrides are switched on. The override containers are paired by position.
        /// </summary>
        /// <param name="index">Index in the available interfaces, or -1 for none.</param>
        /// <param name="overrideInterfaces">Names of the override interfaces to switch on, or null to leave them.</param>
        public void SetSelectedInterface(int index, List<string> overrideInterfaces = null)
        {
            this.SelectedInterface.Value = index;

            if (overrideInterfaces == null)
            {
                return;
            }

            for (var i = 0; i < this.OverrideInterfaces.Parameters.Count; i++)
            {
                this.OverrideInterfacesEnabled.Parameters[i].Value = overrideInterfaces.Contains(this.OverrideInterfaces.Parameters[i].Name);
            }
        }
    }
}
