using System;

/// <summary>
/// Entry holding a code, its label and its weight
/// </summary>
class CodeEntry
{
    /// <summary>
    /// These are plain backing fields with no checks. Any value, including a null label or negative
    /// weight, is stored as given.
    /// </summary>
    private int _messageId;
    private string _messageText;
    private int _index;
    /// <summary>
    /// BuildEntries never sets Stamp, so entries from it keep the DateTime default until a caller
    /// assigns a time.
    /// </summary>
    private DateTime _timeStamp;

    /// <summary>
    /// Code property
    /// </summary>
    public int Code
    {
        get { return _messageId; }
        set { _messageId = value; }
    }

    /// <summary>
    /// Label property
    /// </summary>
    public string Label
    {
        get { return _messageText; }
        set { _messageText = value; }
    }

    /// <summary>
    /// Weight property
    /// </summary>
    public int Weight
    {
        get { return _index; }
        set { _index = value; }
    }

    /// <summary>
    /// Stamp property
    /// </summary>
    public DateTime Stamp
    {
        get { return _timeStamp; }
        set { _timeStamp = value; }
    }
}
