namespace FeatureLanralin
{
    public partial class FeatureLanralin
    {
        /// <summary>
        /// Script ids the device's feature description names for the four device scripts.
        /// </summary>
        public const string ScriptIdGetLanralin = nameof(ScriptIdGetLanralin);
        public const string ScriptIdGetLanralinPwm = nameof(ScriptIdGetLanralinPwm);
        public const string ScriptIdSetLanralin = nameof(ScriptIdSetLanralin);
        public const string ScriptIdSetLanralinPwm = nameof(ScriptIdSetLanralinPwm);
    }
}
