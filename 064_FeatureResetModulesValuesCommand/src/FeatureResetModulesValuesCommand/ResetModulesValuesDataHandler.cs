/*
 * Moves the reset settings between the view model and the device. Reads and writes are queued on
 * the feature script under the Values name. When the script reports Values data, the first row is
 * converted from seconds into TempModel. Writes encode Model into a six-byte payload.
 */
namespace FeatureResetModulesValuesCommand
{
    using System;
    using System.Data;

    using FeatureGenerics.DataHandler;

    using Utility;
    
    internal class ResetModulesValuesDataHandler : FeatureDataHandlerBase
    {
        private const int SECONDS_PER_HOUR = 3600;

        public ResetModulesValuesDataHandler(ResetModulesValuesCommandViewModel model)
            : base(model, FeatureSet.ResetModulesValuesCommand)
        {
        }

        private ResetModulesValuesCommandViewModelData Model => (ResetModulesValuesCommandViewModelData)base.Model;

        private ResetModulesValuesCommandViewModelData TempModel => (ResetModulesValuesCommandViewModelData)base.TempModel;

        public override void ReadConfiguration()
        {
            this.ExecuteReadWriteFunction(() => ((ResetModulesValuesScriptBase)this.Script).QueueRead(this.ReadNode), FeatureSet.ResetModulesValuesCommand.Values);
        }

        public override void WriteConfiguration()
        {
            // The payload is built from Model, not from TempModel, which is the model that reads
            // fill.
            this.ExecuteReadWriteFunction(() => ((ResetModulesValuesScriptBase)this.Script).QueueWrite(WriteModelToByte(this.Model), this.WriteNode), FeatureSet.ResetModulesValuesCommand.Values);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {
            // Data for any other feature name is ignored.
            if (featureName != FeatureSet.ResetModulesValuesCommand.Values)
            {
                return;
            }

            var data = this.Script.GetData(FeatureSet.ResetModulesValuesCommand.Values);

            // Only the first row is used. Seconds are divided by 3600 with truncation, so 7199
            // seconds shows as 1 hour.
            this.TempModel.SetLampUpTime.Value = (int)(data.Rows[0].Field<uint>(FeatureSet.ResetModulesValuesCommand.SetLampUpTime) / SECONDS_PER_HOUR);
            this.TempModel.ResetEnabled.Value = data.Rows[0].Field<bool>(FeatureSet.ResetModulesValuesCommand.ResetEnabled);
        }

        /// <summary>
        /// Layout: a leading byte 1, the lamp-up time in seconds as four big-endian bytes, then the
        /// reset flag as 0 or 1. For example, 2 hours gives 7200 = 0x00001C20, so the bytes are 01
        /// 00 00 1C 20 and then the flag. The maximum of 65535 hours gives 235,926,000 seconds,
        /// which still fits in int before the cast.
        /// </summary>
        private static byte[] WriteModelToByte(ResetModulesValuesCommandViewModelData model)
        {
            var lampUpTimeInSeconds = (uint)(model.SetLampUpTime.Value * SECONDS_PER_HOUR);

            return new byte[]
                       {
                           1,
                           (byte)(lampUpTimeInSeconds >> 24 & 0xFF),
                           (byte)(lampUpTimeInSeconds >> 16 & 0xFF),
                           (byte)(lampUpTimeInSeconds >> 8 & 0xFF),
                           (byte)(lampUpTimeInSeconds & 0xFF),
                           Convert.ToByte(model.ResetEnabled.Value),
                       };
        }
    }
}
