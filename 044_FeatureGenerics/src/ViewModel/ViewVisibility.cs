using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Whether a view shows a parameter.
    /// </summary>
    public enum ViewVisibility
    {
        Visible,
        Collapsed
    }

    /// <summary>
    /// How the views show the parameters, by parameter name; a parameter no view has set is visible.
    /// </summary>
    public class ViewVisibilityMap : Dictionary<string, ViewVisibility>
    {
        public new ViewVisibility this[string parameterName]
        {
            get => TryGetValue(parameterName, out ViewVisibility visibility) ? visibility : ViewVisibility.Visible;
            set => base[parameterName] = value;
        }
    }

    public abstract partial class FeatureViewModel
    {
        public ViewVisibilityMap ViewVisibilities { get; } = new ViewVisibilityMap();
    }
}
