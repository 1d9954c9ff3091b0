using System.Collections.Generic;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;

/// <summary>
/// The device script of a wired ActiLume mode (<see cref="ActiLumeWiredModeFeature"/>): each call
/// queues the reads, writes or resets of one item of the mode.
/// </summary>
internal interface IFeatActiLumeWiredMode
{
    void ReadGeneralParameters(int mode, NetworkNode node);

    void ReadGroupParameters(int mode, int numberOfGroups, NetworkNode node);

    void ReadGroupBasedLinkingValues(int mode, NetworkNode node);

    void ReadModeBasedLinkingValues(int mode, NetworkNode node);

    void WriteGeneralParameters(ActiLumeWiredModeGeneralData generalData, int mode, NetworkNode node);

    void WriteGroupParameters(List<ActiLumeWiredModeGroupData> groupData, int mode, int numberOfGroups, NetworkNode node);

    void WriteGroupBasedLinkingValues(List<int> values, int mode, NetworkNode node);

    void WriteModeBasedLinkingValues(List<int> values, int mode, NetworkNode node);

    void ResetGeneralParameters(int mode, NetworkNode node);

    void ResetGroupParameters(int mode, NetworkNode node);

    void ResetGroupBasedLinkingValues(int mode, NetworkNode node);

    void ResetModeBasedLinkingValues(int mode, NetworkNode node);
}
