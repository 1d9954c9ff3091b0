namespace FeatureGenerics.Scripts.ScriptsV1
{
    /// <summary>
    /// Script ids of the first script generation: the operations, commissioning and debug scripts.
    /// </summary>
    public static class ScriptManager
    {
        public const string OperationsV1 = nameof(OperationsV1);
        public const string CommissioningV1 = nameof(CommissioningV1);
        public const string DebugV1 = nameof(DebugV1);
    }
}
