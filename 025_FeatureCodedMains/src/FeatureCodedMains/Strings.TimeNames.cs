namespace FeatureCodedMains
{
    /// <summary>
    /// The time names the lists of CodedMainsViewModelDefaults show, one resource each.
    /// </summary>
    internal partial class Strings
    {
        internal static string X01s => ResourceManager.GetString("X01s", resourceCulture);

        internal static string X025s => ResourceManager.GetString("X025s", resourceCulture);

        internal static string X026 => ResourceManager.GetString("X026", resourceCulture);

        internal static string X027 => ResourceManager.GetString("X027", resourceCulture);

        internal static string X02s => ResourceManager.GetString("X02s", resourceCulture);

        internal static string X030s => ResourceManager.GetString("X030s", resourceCulture);

        internal static string X031 => ResourceManager.GetString("X031", resourceCulture);

        internal static string X033 => ResourceManager.GetString("X033", resourceCulture);

        internal static string X034s => ResourceManager.GetString("X034s", resourceCulture);

        internal static string X035s => ResourceManager.GetString("X035s", resourceCulture);

        internal static string X038 => ResourceManager.GetString("X038", resourceCulture);

        internal static string X03s => ResourceManager.GetString("X03s", resourceCulture);

        internal static string X04s => ResourceManager.GetString("X04s", resourceCulture);

        internal static string X05 => ResourceManager.GetString("X05", resourceCulture);

        internal static string X05s => ResourceManager.GetString("X05s", resourceCulture);

        internal static string X06 => ResourceManager.GetString("X06", resourceCulture);

        internal static string X06s => ResourceManager.GetString("X06s", resourceCulture);

        internal static string X07s => ResourceManager.GetString("X07s", resourceCulture);

        internal static string X08s => ResourceManager.GetString("X08s", resourceCulture);

        internal static string X09s => ResourceManager.GetString("X09s", resourceCulture);

        internal static string X0s => ResourceManager.GetString("X0s", resourceCulture);

        internal static string X1 => ResourceManager.GetString("X1", resourceCulture);

        internal static string X1000ms => ResourceManager.GetString("X1000ms", resourceCulture);

        internal static string X100ms => ResourceManager.GetString("X100ms", resourceCulture);

        internal static string X10s => ResourceManager.GetString("X10s", resourceCulture);

        internal static string X110ms => ResourceManager.GetString("X110ms", resourceCulture);

        internal static string X15 => ResourceManager.GetString("X15", resourceCulture);

        internal static string X1500us => ResourceManager.GetString("X1500us", resourceCulture);

        internal static string X15s => ResourceManager.GetString("X15s", resourceCulture);

        internal static string X1750us => ResourceManager.GetString("X1750us", resourceCulture);

        internal static string X1ms => ResourceManager.GetString("X1ms", resourceCulture);

        internal static string X2 => ResourceManager.GetString("X2", resourceCulture);

        internal static string X20s => ResourceManager.GetString("X20s", resourceCulture);

        internal static string X25s => ResourceManager.GetString("X25s", resourceCulture);

        internal static string X3 => ResourceManager.GetString("X3", resourceCulture);

        internal static string X300ms => ResourceManager.GetString("X300ms", resourceCulture);

        internal static string X30s => ResourceManager.GetString("X30s", resourceCulture);

        internal static string X32us => ResourceManager.GetString("X32us", resourceCulture);

        internal static string X330u => ResourceManager.GetString("X330u", resourceCulture);

        internal static string X35s => ResourceManager.GetString("X35s", resourceCulture);

        internal static string X35us => ResourceManager.GetString("X35us", resourceCulture);

        internal static string X4 => ResourceManager.GetString("X4", resourceCulture);

        internal static string X40s => ResourceManager.GetString("X40s", resourceCulture);

        internal static string X40us => ResourceManager.GetString("X40us", resourceCulture);

        internal static string X42s => ResourceManager.GetString("X42s", resourceCulture);

        internal static string X44s => ResourceManager.GetString("X44s", resourceCulture);

        internal static string X45 => ResourceManager.GetString("X45", resourceCulture);

        internal static string X45s => ResourceManager.GetString("X45s", resourceCulture);

        internal static string X45us => ResourceManager.GetString("X45us", resourceCulture);

        internal static string X5 => ResourceManager.GetString("X5", resourceCulture);

        internal static string X500ms => ResourceManager.GetString("X500ms", resourceCulture);

        internal static string X50us => ResourceManager.GetString("X50us", resourceCulture);

        internal static string X55 => ResourceManager.GetString("X55", resourceCulture);

        internal static string X550us => ResourceManager.GetString("X550us", resourceCulture);

        internal static string X55ms => ResourceManager.GetString("X55ms", resourceCulture);

        internal static string X6 => ResourceManager.GetString("X6", resourceCulture);

        internal static string X600us => ResourceManager.GetString("X600us", resourceCulture);

        internal static string X60ms => ResourceManager.GetString("X60ms", resourceCulture);

        internal static string X65 => ResourceManager.GetString("X65", resourceCulture);

        internal static string X65ms => ResourceManager.GetString("X65ms", resourceCulture);

        internal static string X7 => ResourceManager.GetString("X7", resourceCulture);

        internal static string X700us => ResourceManager.GetString("X700us", resourceCulture);

        internal static string X70ms => ResourceManager.GetString("X70ms", resourceCulture);

        internal static string X750ms => ResourceManager.GetString("X750ms", resourceCulture);

        internal static string X750us => ResourceManager.GetString("X750us", resourceCulture);

        internal static string X8 => ResourceManager.GetString("X8", resourceCulture);

        internal static string X800us => ResourceManager.GetString("X800us", resourceCulture);

        internal static string X80ms => ResourceManager.GetString("X80ms", resourceCulture);

        internal static string X850us => ResourceManager.GetString("X850us", resourceCulture);

        internal static string X9 => ResourceManager.GetString("X9", resourceCulture);

        internal static string X90ms => ResourceManager.GetString("X90ms", resourceCulture);

        internal static string X95 => ResourceManager.GetString("X95", resourceCulture);
    }
}
