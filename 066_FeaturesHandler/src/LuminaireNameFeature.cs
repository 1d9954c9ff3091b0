/*
 * Stores a luminaire name as a fixed 32-byte ASCII field at LUMINAIRE_ADDR in FEATURE_MB. It pads
 * with NUL characters on write and strips them on read before adding the name as a row.
 */
using CommLayer;
using static Utility.FeatureSet;
using System.Collections.Generic;
using System.Text;
using CommLayerInterface;

internal class LuminaireNameFeature : LuminaireFeatureBase
{
    internal const string ScriptId = nameof(LuminaireNameFeature);

    private const ushort FEATURE_MB = 53122;
    private const byte LUMINAIRE_ADDR = 3;
    private const int LUMINAIRE_MAXSIZE = 32;
    private const char PADDING_CHARACTER = '\0';

    public LuminaireNameFeature(ICommunicationManager commManager) : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>{FEATURE_MB};
    }
    protected override void ReadLuminaire(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, LUMINAIRE_ADDR, LUMINAIRE_MAXSIZE, HandleLuminaireResponse, node);
    }

    protected override void WriteLuminaire(string luminaire, NetworkLayout.NetworkNode node)
    {
        // The name is made exactly 32 characters so the write covers the whole field. For example,
        // "Lamp" gets 28 NULs added, and a 40-character name loses its last 8.
        if (luminaire.Length < LUMINAIRE_MAXSIZE)
        {
            luminaire = luminaire.PadRight(LUMINAIRE_MAXSIZE, PADDING_CHARACTER);
        }
        else if (luminaire.Length > LUMINAIRE_MAXSIZE)
        {
            string remove = luminaire.Remove(LUMINAIRE_MAXSIZE);
            luminaire = remove;
        }

        // Encoding.ASCII writes each non-ASCII character as one '?' byte, so the array stays 32
        // bytes.
        var data = Encoding.ASCII.GetBytes(luminaire);
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, LUMINAIRE_ADDR, data, node);
        LockMemoryBank(FEATURE_MB, node);
    }
    #region COMM_RESPONSES
    protected override void HandleLuminaireResponse(CommLayerInterface.CommunicationMessage message)
    {
        var data = Encoding.ASCII.GetString(message.Data);
        // Trim removes NULs from both ends, including the padding a shorter name left behind.
        data = data.Trim(PADDING_CHARACTER);
        AddLuminaireRow(data);
    }
    #endregion
}
