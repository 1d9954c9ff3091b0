using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureDynadimmer
{
   public class DynadimScene : Parameter, IComparable
   {
      private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
      /// <summary>
      /// Time is stored as a full DateTime, but only the time of day matters; limits and sample
      /// values are all built on today's date so they compare consistently.
      /// </summary>
      private readonly Parameter<DateTime> _time = new Parameter<DateTime>(DynadimParameters.ScheduleTime, Strings.ResourceText7) { Unit = Strings.ResourceText9 };
      private readonly Parameter<int> _dimLevel = new Parameter<int>(DynadimParameters.ScheduleLevel, Strings.ResourceText6) { Unit = FeatureGenericStrings.ViewModel_Percentage };
      private readonly Parameter<int> _fadeTime = new Parameter<int>(DynadimParameters.ScheduleFade, Strings.ResourceText5) { Unit = FeatureGenericStrings.ViewModel_Seconds };

      /// <summary>
      /// Create dynadim scene
      /// </summary>
      public DynadimScene() : base(Strings.ResourceText4, "")
      {
         InitializeParameters();
         // Limits span 01:01:01 to 23:59:59 of today. A time from another day falls outside them
         // even when its time of day is inside.
         _time.Min = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 1, 1, 1);
         _time.Max = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 23, 59, 59);
         // Dim level is limited to 1..100 percent and fade time to 1..90 seconds.
         _dimLevel.Min = 1;
         _dimLevel.Max = 100;
         _fadeTime.Min = 1;
         _fadeTime.Max = 90;
      }

      /// <summary>
      /// Create dynadim scene from another dynadim scene
      /// </summary>
      /// <param name="scene"></param>
      public DynadimScene(DynadimScene scene) : base(scene.Name, scene.ReadableName)
      {
         // The copy constructor clones each parameter before InitializeParameters runs, so the map
         // points at this scene's own clones rather than the source's parameters.
         _time = (Parameter<DateTime>)scene.Time.Clone();
         _dimLevel = (Parameter<int>)scene.DimLevel.Clone();
         _fadeTime = (Parameter<int>)scene.FadeTime.Clone();
         // Status and message are carried over as they are, without validating again.
         _status = scene.Status;
         _message = scene.StatusMessage;
         InitializeParameters();
      }

      /// <summary>
      /// Access the time parameter of the scene
      /// </summary>
      public Parameter<DateTime> Time => _time;

      /// <summary>
      /// Access the dim level parameter of the scene
      /// </summary>
      public Parameter<int> DimLevel => _dimLevel;

      /// <summary>
      /// Access the fade time parameter of the scene
      /// </summary>
      public Parameter<int> FadeTime => _fadeTime;

      /// <summary>
      /// Determine if the active scene is valid
      /// </summary>
      public override bool IsValid
      {
         get
         {
            bool value = true;
            // Every parameter is checked with no early exit, and the result is false if any one is
            // invalid.
            foreach (Parameter parameter in _parameters.Values)
            {
               value &= parameter.IsValid;
            }

            return value;
         }
      }

      /// <summary>
      /// Used to facilitate finding difference between a UI Scene and its corresponding Device Scene
      /// </summary>
      internal Dictionary<string, Parameter> ParameterMap => _parameters;

      /// <summary>
      /// Override to string method
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         string toString = string.Empty;
         toString += $"{DimLevel.Name}{Strings.Colon}{DimLevel.Value}{Environment.NewLine}";
         toString += $"{Time.Name}{Strings.Colon}{Time.Value}{Environment.NewLine}";
         toString += $"{FadeTime.Name}{Strings.Colon}{FadeTime.Value}{Environment.NewLine}";

         return toString;
      }

      /// <summary>
      /// Copy against other parameter
      /// </summary>
      /// <param name="other"></param>
      public override void Copy(Parameter other)
      {
         // The cast throws when other is not a DynadimScene. Only the three parameter values are
         // copied, not status or message.
         DynadimScene scene = (DynadimScene)other;
         _time.Copy(scene.Time);
         _dimLevel.Copy(scene.DimLevel);
         _fadeTime.Copy(scene.FadeTime);
      }
      /// <summary>
      /// Clone object
      /// </summary>
      /// <returns></returns>
      public override object Clone()
      {
         return new DynadimScene(this);
      }

      /// <summary>
      /// Test against other parameter
      /// </summary>
      /// <param name="other"></param>
      /// <returns></returns>
      public override bool Equals(Parameter other)
      {
         // Each map key is looked up in the other scene's map. All scenes share the same three
         // keys, so the lookup always finds a match.
         DynadimScene scene = other as DynadimScene;
         if (scene == null)
         {
            return false;
         }

         bool value = true;
         foreach (KeyValuePair<string, Parameter> pair in _parameters)
         {
            value &= pair.Value.Equals(scene.ParameterMap[pair.Key]);
         }

         return value;
      }

      /// <summary>
      /// Compares active scene with inputed scene
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      public int CompareTo(object obj)
      {
         // Ordering uses time of day only, so two scenes at the same time compare as 0 whatever
         // their level or fade. The cast throws for anything that is not a DynadimScene.
         DynadimScene compareScene = (DynadimScene)obj;
         //compare time of day in a scene
         if (compareScene.Time.Value > this.Time.Value)
            return -1;
         else if (compareScene.Time.Value < this.Time.Value)
            return 1;
         else
            return 0;
      }

      /// <summary>
      /// Clip method to clip the values to their valid state
      /// </summary>
      public override void Clip()
      {
         List<Parameter> dimLevelStatusList = new List<Parameter>();
         foreach (KeyValuePair<string, Parameter> parameter in _parameters)
         {
            // Time is only validated, never clipped, and is left out of the combined status. An
            // out-of-range time keeps its own status but does not change the scene's status after
            // Clip.
            if (parameter.Key != DynadimParameters.ScheduleTime)
            {
               parameter.Value.Clip();
               dimLevelStatusList.Add(parameter.Value);
            }
            else
               parameter.Value.Validate();
         }
         _status = ViewModelUtility.GetCombinedStatus(dimLevelStatusList, out _message);
      }

      /// <summary>
      /// Validate method to validate the current state of the parameters
      /// </summary>
      public override void Validate()
      {
         foreach (Parameter parameter in _parameters.Values)
         {
            parameter.Validate();
         }
         // Unlike Clip, Validate includes time in the combined status.
         _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
      }

      /// <summary>
      /// Create serialized scene used for serializing
      /// </summary>
      /// <returns></returns>
      public override SerializedFeatureItemData Serialize()
      {
         SerializedFeatureItemData data = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);

         foreach (Parameter scheduleParameter in _parameters.Values)
         {
            data.ItemValues.Add(scheduleParameter.Serialize());
         }

         return data;
      }

      /// <summary>
      /// Initializes the scene parameters
      /// </summary>
      private void InitializeParameters()
      {
         // Each key can be added only once. Calling this twice on the same scene throws on the
         // duplicate key.
         _parameters.Add(DynadimParameters.ScheduleTime, _time);
         _parameters.Add(DynadimParameters.ScheduleLevel, _dimLevel);
         _parameters.Add(DynadimParameters.ScheduleFade, _fadeTime);
      }
   }
}
