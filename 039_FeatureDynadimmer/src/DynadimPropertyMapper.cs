/*
 * Prepares a dynadimmer view model for display. It first checks that the model is a
 * DynadimmerViewModelData, then sets the override and fade-time flags from the feature version.
 * Next it copies the values the device reports, so a reported ShowOverride wins over the version
 * default. Finally it replaces the schedule with five fixed scenes spread over today.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureDynadimmer;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

internal static class DynadimPropertyMapper
{
   #region Update View Model Data

   /// <summary>
   /// Update view model from properties and services
   /// </summary>
   /// <param name="properties"></param>
   /// <param name="model"></param>
   internal static void ApplyFeatureProperties(IDeviceProperties properties, FeatureViewModel model)
   {
      // The null check comes before the cast so that the later error message can read
      // model.FeatureId without failing.
      if (model == null)
      {
         throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
      }

      // The "as" cast gives null for any other view model type, and that case is reported with the
      // feature id.
      DynadimmerViewModelData data = model as DynadimmerViewModelData;
      if (data == null)
      {
         throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
      }

      // Order matters here: the version-based defaults are written first, then the device
      // properties overwrite them where present. If properties is not an IPropertiesDynadimmer,
      // the cast passes null and only the demo scenes are built.
      ClipCounterToFeatureCapabilities(data);
      ClipCounterToFeatureCapabilities(properties as IPropertiesDynadimmer, data);
   }

   /// <summary>
   /// Clips counter to feature capabilities
   /// </summary>
   /// <param name="model"></param>
   private static void ClipCounterToFeatureCapabilities(DynadimmerViewModelData model)
   {
      int featureVersion = model.FeatureVersion;

      // Version v2 or later turns on both override and fade time; any earlier version turns both
      // off.
      if (featureVersion >= (int)DynadimFeatureVersion.v2)
      {
         model.HasOverride = true;
         model.HasFadeTime = true;
      }
      else
      {
         model.HasOverride = false;
         model.HasFadeTime = false;
      }

      // This flag is cleared on every call, whatever the version.
      model.FillStartOfGraph = false;
   }

   /// <summary>
   /// Update view model data from dynadimmer feature properties from device
   /// </summary>
   /// <param name="properties"></param>
   /// <param name="model"></param>
   private static void ClipCounterToFeatureCapabilities(IPropertiesDynadimmer properties, DynadimmerViewModelData model)
   {
      // Each nullable property overwrites the model only when the device supplies a value;
      // otherwise the previous model value, such as the version-based HasOverride, stays.
      if (properties != null)
      {
         if (properties.ShowTimeBased.HasValue)
         {
            model.TimeBasedType = properties.ShowTimeBased.Value;
         }
         if (properties.ShowOverride.HasValue)
         {
            model.HasOverride = properties.ShowOverride.Value;
         }

         if (properties.DynadimMaxNumberOfScenes.HasValue)
         {
            model.MaxNumberOfScenes = properties.DynadimMaxNumberOfScenes.Value;
         }

         if (properties.MinimumDimLevel.HasValue)
         {
            // This writes into the existing MinDimLevel parameter's Value, so the parameter object
            // itself is kept.
            model.MinDimLevel.Value = properties.MinimumDimLevel.Value;
         }

         if (properties.ClipToMinDimLevel.HasValue)
         {
            model.ClipToMinDimLevel = properties.ClipToMinDimLevel.Value;
         }
      }

      #region Create Test Scenes
      // Clearing first makes repeated calls replace the schedule rather than append to it.
      model.Schedule.Parameters.Clear();
      DynadimScene demoScene = default;
      // Each of the five passes builds one scene for today at a fixed hour (01, 06, 12, 18, 23),
      // with a fade of 10 and rising dim levels of 30, 50, 75 and 85 after the first.
      for (int sceneCount = 0; sceneCount < 5; sceneCount++)
      {
         switch (sceneCount)
         {
            case 0:
               demoScene = new DynadimScene();
               demoScene.Time.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 1, 0, 0, 0);
               // When clipping is on, the first scene starts at the minimum dim level: for
               // example, a minimum of 10 gives 10. Otherwise it starts at 0.
               demoScene.DimLevel.Value = model.ClipToMinDimLevel ? model.MinDimLevel.Value : 0;
               demoScene.FadeTime.Value = 10;
               model.Schedule.Parameters.Add(demoScene);
               break;
            case 1:
               demoScene = new DynadimScene();
               demoScene.Time.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 6, 0, 0, 0);
               demoScene.DimLevel.Value = 30;
               demoScene.FadeTime.Value = 10;
               model.Schedule.Parameters.Add(demoScene);
               break;
            case 2:
               demoScene = new DynadimScene();
               demoScene.Time.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 12, 0, 0, 0);
               demoScene.DimLevel.Value = 50;
               demoScene.FadeTime.Value = 10;
               model.Schedule.Parameters.Add(demoScene);
               break;
            case 3:
               demoScene = new DynadimScene();
               demoScene.Time.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 18, 0, 0, 0);
               demoScene.DimLevel.Value = 75;
               demoScene.FadeTime.Value = 10;
               model.Schedule.Parameters.Add(demoScene);
               break;
            case 4:
               demoScene = new DynadimScene();
               demoScene.Time.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 23, 0, 0, 0);
               demoScene.DimLevel.Value = 85;
               demoScene.FadeTime.Value = 10;
               model.Schedule.Parameters.Add(demoScene);
               break;
         }
      }

      #endregion
   }
   #endregion //Update View Model Data
}
