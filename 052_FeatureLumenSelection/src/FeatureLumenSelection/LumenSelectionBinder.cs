namespace FeatureLumenSelection
{
    using DeviceLayerInterface;
    using FeatureGenerics.ViewModel;

    /// <summary>
    ///     Applies the lumen limits and step size a device reports to the lumen selection view model.
    /// </summary>
    internal static class LumenSelectionBinder
    {
        internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel viewModel)
        {
            var p = properties as DeviceProperties;
            var m = viewModel as LumenSelectionViewModelData;
            if (p == null || m == null)
            {
                return;
            }

            if (p.MinLumen.HasValue)
            {
                m.LumenLevel.Min = p.MinLumen.Value;
            }

            if (p.MaxLumen.HasValue)
            {
                m.LumenLevel.Max = p.MaxLumen.Value;
            }

            if (p.StepSize.HasValue)
            {
                m.StepSize = p.StepSize.Value;
            }
        }
    }
}
