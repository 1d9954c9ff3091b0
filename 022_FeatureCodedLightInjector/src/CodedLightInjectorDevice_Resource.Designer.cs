namespace Utility.Resource
{
    /// <summary>
    /// Strings of the injector's device side, read from the resource of the same name.
    /// </summary>
    internal class CodedLightInjectorDevice_Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Utility.Resource.CodedLightInjectorDevice_Resource", typeof(CodedLightInjectorDevice_Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string InvalidParameters
        {
            get { return ResourceManager.GetString("InvalidParameters"); }
        }
    }
}
