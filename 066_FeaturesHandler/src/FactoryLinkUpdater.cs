using System;
using System.Linq;
using DatabaseHandler.CalmeVio;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;

internal static class FactoryLinkUpdater
{
    /// <summary>
    /// Data whose newest entry is at least this many days old is flagged as a data failure.
    /// </summary>
    private const int OUTDATED_DAYS = 7;


    internal static void ApplyFactoryLinkDefaults(IDevice device, FeatureViewModel model, ICloudDatabaseHandler cloudDbHandler)
    {
        if (!(model is FactoryLinkViewModel))
        {
            throw new InvalidCastException(string.Format(
                StringsViewModel.WrongViewModelInFactory, model.FeatureId));
        }

        ApplyFactoryLinkDefaults(device, (FactoryLinkViewModelData)model, cloudDbHandler);
    }


    private static void ApplyFactoryLinkDefaults(IDevice device, FactoryLinkViewModelData model, ICloudDatabaseHandler cloudDbHandler)
    {
        // A null device throws, but missing device properties only skip the whole update.
        if (device == null)
        {
            throw new ArgumentNullException(nameof(device));
        }

        IDeviceProperties deviceProperties = device.DeviceProperties;

        if (deviceProperties == null)
        {
            return;
        }

        System.Collections.Generic.List<LuminaireType> luminaires = null;

        if (cloudDbHandler != null)
        {
            luminaires = cloudDbHandler.GetLuminaireTypes();

            foreach (LuminaireType l in luminaires)
            {
                model.Luminaires.Add(new Tuple<string, string>(l.IdLuminaire12Nc, l.LuminaireVersion));
            }

            // The list is sorted by luminaire id, then by version, with culture-invariant
            // comparison, so the first entry is deterministic.
            model.Luminaires.Sort((x, y) =>
            {
                int retVal = string.Compare(x.Item1, y.Item1, StringComparison.InvariantCulture);

                if (retVal != 0)
                {
                    return retVal;
                }

                return string.Compare(x.Item2, y.Item2, StringComparison.InvariantCulture);
            });
        }

        // The data is flagged when there is no database, when the list is empty, or when the
        // newest CreateDate is at least 7 days old. For example, newest 6.9 days ago is fine and
        // 7.0 days ago is flagged. The empty check runs first, so Max is never called on an empty
        // list.
        model.DataFailure = (luminaires == null || !luminaires.Any() || !luminaires.Any()) ||
                            new TimeSpan(DateTime.Now.Ticks - luminaires.Max(l => l.CreateDate).Ticks)
                                .TotalDays >= OUTDATED_DAYS;

        // Selection defaults to the first sorted entry. With an empty list the current selection
        // is kept.
        if (model.Luminaires.Any())
        {
            model.Luminaire.Value = model.Luminaires.First().Item1;
            model.LuminaireVersion.Value = model.Luminaires.First().Item2;
        }
        
        model.Validate();
    }
}
