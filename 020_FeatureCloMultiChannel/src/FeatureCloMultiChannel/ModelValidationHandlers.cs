using System.Linq;
using FeatureClo;
using FeatureGenerics.ViewModel;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Model checks of the multi channel CLO view model: a channel holds no more scenes than its
    /// part of the memory bank.
    /// </summary>
    internal static class ModelValidationHandlers
    {
        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            foreach (var schedule in Schedules(viewModel).Where(s => s.Parameters.Count > FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME))
            {
                schedule.Status = ParameterStatus.Error;
            }
        }

        internal static void CorrectModel(FeatureViewModel viewModel)
        {
            foreach (var schedule in Schedules(viewModel).Where(s => s.Parameters.Count > FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME))
            {
                schedule.Parameters.RemoveRange(FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME, schedule.Parameters.Count - FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME);
            }
        }

        private static ContainerParameter<CLOScene>[] Schedules(FeatureViewModel viewModel)
        {
            var model = (CloMultiChannelViewModelData)viewModel;
            return new[] { model.ChannelOneSchedule, model.ChannelTwoSchedule, model.ChannelThreeSchedule, model.ChannelFourSchedule, model.ChannelFiveSchedule, model.ChannelSixSchedule };
        }
    }
}
