namespace DeviceLayerInterface
{
    /// <summary>
    /// How a device sets its colour temperature. The names the capability reader uses and the names
    /// the CCT feature uses stand for the same two modes, in the same order.
    /// </summary>
    public enum CctMode
    {
        Ddim = 1,
        Normal = Ddim,
        ConstantCcTdim = 2,
        Custom = ConstantCcTdim
    }
}
