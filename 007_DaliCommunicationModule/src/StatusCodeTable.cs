using System.Collections.Generic;

/// <summary>
/// Maps status text loaded from resources to one shared integer code.
/// </summary>
internal static class StatusCodeTable
{
    private static readonly int[] StatusResourceIds =
    {
        9092, 9704, 9475, 9650, 9644, 9692, 9666, 9148, 9173, 8831, 8813, 9023,
        9046, 9619, 9614, 8758, 8762, 8775, 8779, 8924, 8896, 9712, 9700, 8750,
        8786, 8832, 8885, 8890, 8879, 9024, 9077, 9152, 9213, 8948, 8725, 9519,
        9536, 8981, 8960, 8716, 8713, 9509, 9506, 9064, 8860, 9595
    };

    private static readonly Dictionary<string, int> _errorDictionary;
    static StatusCodeTable()
    {
        _errorDictionary = new Dictionary<string, int>();
        // Dictionary.Add throws on a duplicate key, so two resource ids resolving to the same
        // string would make the type initializer fail and the class unusable.
        ConstructErrorDictionary();
    }

    internal static Dictionary<string, int> StatusCodes => _errorDictionary;

    private static void ConstructErrorDictionary()
    {
        foreach (var resourceId in StatusResourceIds)
        {
            _errorDictionary.Add(ResourceLoader.GetString(resourceId), ConstantLookup.GetIntEntry(3));
        }
    }
}
