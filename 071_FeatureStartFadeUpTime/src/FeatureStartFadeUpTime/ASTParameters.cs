using FeatureGenerics;

namespace FeatureStartFadeUpTime
{
    /// <summary>
    /// Feature ViewModelData parameter names.
    /// </summary>
    public static class ASTParameters
    {

        /// <summary>
        /// Gets the config type and start-up time value.
        /// </summary>
        public static string FadeTime
        {
            // Dictionary key for the fade time; the same literal appears in the script's range
            // error message.
            get { return "AST_Value"; }
        }
    }
}
