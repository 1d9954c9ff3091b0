using CommLayer;
using CommLayerInterface;
using FeatureCodedMains;
using NetworkLayout;
using Utility;
using System.Collections.Generic;

class CodedMainsHandler : CodedMainsScript {
	public CodedMainsHandler(ICommunicationManager commManager) : base(commManager) { }
	public override List<ushort> UsedMemoryBanks() => new List<ushort> {(ushort)CodeConvert.cv(21)};
	protected override void ApplyNodeState(NetworkNode node) => ReadMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(5), (byte)CodeConvert.cv(1), OnEnabledRead, node);
	protected override void SetNodeEnabled(bool enabled, NetworkNode node) {
		byte val = (byte)(enabled ? CodeConvert.cv(1) : CodeConvert.cv(0));
		UnlockMemoryBank((ushort)CodeConvert.cv(21), node);
		WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(5), ToPayload(val), node);
		LockMemoryBank((ushort)CodeConvert.cv(21), node);
	}
	protected override void SyncNodeValues(NetworkNode node) => ReadMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(6), (byte)CodeConvert.cv(2), OnValuesRead, node);
	protected override void SetNodeValues(Dictionary<string, byte> values, NetworkNode node) {
		UnlockMemoryBank((ushort)CodeConvert.cv(21), node);
		SetOverride(values[FeatureSet.CodedMains.Override], node);
		SetFadeTime(values[FeatureSet.CodedMains.FadeTime], node);
		SetFastFadeTime(values[FeatureSet.CodedMains.FastFadeTime], node);
		SetFallbackDetectionTime(values[FeatureSet.CodedMains.FallbackDetectionTime], node);
		SetPowerOnLevel(values[FeatureSet.CodedMains.PowerOnLevel], node);
		SetScene(values[FeatureSet.CodedMains.Scene0], (byte)CodeConvert.cv(11), node);
		SetScene(values[FeatureSet.CodedMains.Scene1], (byte)CodeConvert.cv(12), node);
		SetScene(values[FeatureSet.CodedMains.Scene2], (byte)CodeConvert.cv(13), node);
		SetScene(values[FeatureSet.CodedMains.Scene3], (byte)CodeConvert.cv(14), node);
		SetScene(values[FeatureSet.CodedMains.Scene4], (byte)CodeConvert.cv(15), node);
		SetScene(values[FeatureSet.CodedMains.Scene5], (byte)CodeConvert.cv(16), node);
		SetScene(values[FeatureSet.CodedMains.Scene6], (byte)CodeConvert.cv(17), node);
		SetScene(values[FeatureSet.CodedMains.Scene7], (byte)CodeConvert.cv(18), node);
		SetScene(values[FeatureSet.CodedMains.Scene8], (byte)CodeConvert.cv(2), node);
		SetScene(values[FeatureSet.CodedMains.Scene9], (byte)CodeConvert.cv(22), node);
		SetScene(values[FeatureSet.CodedMains.Scene10], (byte)CodeConvert.cv(23), node);
		SetScene(values[FeatureSet.CodedMains.Scene11], (byte)CodeConvert.cv(24), node);
		SetScene(values[FeatureSet.CodedMains.Scene12], (byte)CodeConvert.cv(25), node);
		LockMemoryBank((ushort)CodeConvert.cv(21), node);
	}
	private static byte[] ToPayload(byte value) {
		byte[] payload = new byte[CodeConvert.cv(1)];
		payload[CodeConvert.cv(0)] = value;
		return payload;
	}
	private void SetOverride(byte overrideMode, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(6), ToPayload(overrideMode), node);
	private void SetFadeTime(byte fadeTime, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(7), ToPayload(fadeTime), node);
	private void SetFastFadeTime(byte fastFadeTime, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(8), ToPayload(fastFadeTime), node);
	private void SetFallbackDetectionTime(byte fallbackDetectionTime, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(9), ToPayload(fallbackDetectionTime), node);
	private void SetPowerOnLevel(byte dimPercentage, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), (byte)CodeConvert.cv(10), ToPayload(dimPercentage), node);
	private void SetScene(byte dimPercentage, byte address, NetworkNode node) => WriteMemoryBank((ushort)CodeConvert.cv(21), address, ToPayload(dimPercentage), node);
	private void OnEnabledRead(CommunicationMessage message) => FeatureData[FeatureSet.CodedMains.Enabled].Rows.Add(message.Data[CodeConvert.cv(0)] == CodeConvert.cv(1));
	private void OnValuesRead(CommunicationMessage message) {
		FeatureData[FeatureSet.CodedMains.Override].Rows.Add(message.Data[CodeConvert.cv(0)] == CodeConvert.cv(0));
		FeatureData[FeatureSet.CodedMains.FadeTime].Rows.Add(message.Data[CodeConvert.cv(1)]);
		FeatureData[FeatureSet.CodedMains.FastFadeTime].Rows.Add(message.Data[CodeConvert.cv(3)]);
		FeatureData[FeatureSet.CodedMains.FallbackDetectionTime].Rows.Add(message.Data[CodeConvert.cv(4)]);
		FeatureData[FeatureSet.CodedMains.PowerOnLevel].Rows.Add(message.Data[CodeConvert.cv(5)]);
		FeatureData[FeatureSet.CodedMains.Scene0].Rows.Add(message.Data[CodeConvert.cv(6)]);
		FeatureData[FeatureSet.CodedMains.Scene1].Rows.Add(message.Data[CodeConvert.cv(7)]);
		FeatureData[FeatureSet.CodedMains.Scene2].Rows.Add(message.Data[CodeConvert.cv(8)]);
		FeatureData[FeatureSet.CodedMains.Scene3].Rows.Add(message.Data[CodeConvert.cv(9)]);
		FeatureData[FeatureSet.CodedMains.Scene4].Rows.Add(message.Data[CodeConvert.cv(10)]);
		FeatureData[FeatureSet.CodedMains.Scene5].Rows.Add(message.Data[CodeConvert.cv(11)]);
		FeatureData[FeatureSet.CodedMains.Scene6].Rows.Add(message.Data[CodeConvert.cv(12)]);
		FeatureData[FeatureSet.CodedMains.Scene7].Rows.Add(message.Data[CodeConvert.cv(13)]);
		FeatureData[FeatureSet.CodedMains.Scene8].Rows.Add(message.Data[CodeConvert.cv(14)]);
		FeatureData[FeatureSet.CodedMains.Scene9].Rows.Add(message.Data[CodeConvert.cv(15)]);
		FeatureData[FeatureSet.CodedMains.Scene10].Rows.Add(message.Data[CodeConvert.cv(16)]);
		FeatureData[FeatureSet.CodedMains.Scene11].Rows.Add(message.Data[CodeConvert.cv(17)]);
		FeatureData[FeatureSet.CodedMains.Scene12].Rows.Add(message.Data[CodeConvert.cv(18)]);
	}
}
