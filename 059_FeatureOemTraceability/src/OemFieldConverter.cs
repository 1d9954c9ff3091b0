using CommLayer;
using Utility;
using CommLayerInterface;
using FeatureOemTraceability;

/// <summary>
/// OEM Traceability base format code class.
/// </summary>
internal abstract class OemFieldConverter
{
    /// <summary>
    /// Character used for padding.
    /// </summary>
    protected const char PADDING_CHARACTER = '\0';

    /// <summary>
    /// Converts a <c>byte</c> array to an ASCII <c>string</c>.
    /// </summary>
    /// <param name="input">The input <c>byte</c> array</param>
    /// <param name="model">The model data</param>
    public abstract void SetFromBytes(byte[] input, OemTraceabilityViewModelData model);

    /// <summary>
    /// Converts the ASCII string to a <c>byte</c> array.
    /// </summary>
    /// <param name="model">The model data</param>
    /// <returns>Input ASCII string as a <c>byte</c> array</returns>
    public abstract byte[] GetAsBytes(OemTraceabilityViewModelData model);

    /// <summary>
    /// Converts an input ASCII string to a <c>byte</c> array.
    /// </summary>
    /// <param name="input">The input ASCII string</param>
    /// <param name="model">The model data</param>
    public abstract void SetFromText(string input, OemTraceabilityViewModelData model);

    /// <summary>
    /// Converts the ASCII string to input ASCII string.
    /// </summary>
    /// <param name="model">The model data</param>
    /// <returns>Input ASCII string</returns>
    public abstract string GetAsText(OemTraceabilityViewModelData model);
}
