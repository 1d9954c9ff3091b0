/*
 * Builds and thins out schedules of scenes, each scene having a working-hours value and a dim
 * level. GetDefaultSchedule gives a fixed 15-scene curve, and GetLineairSchedule spaces scenes
 * evenly between levels the caller chooses. Both return a ContainerParameter named
 * FeatureCloStrings.Schedule. The two RemoveDuplicateScenes overloads drop a scene that matches
 * the scene just before it, one for the container and one for a plain list of CloScene.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using NetworkLayout;


namespace FeatureClo
{
    public static class CloUtility
    {
        #region Methods

        public static ContainerParameter<CLOScene> GetDefaultSchedule(int stepValue, int cloMaxWorkingHours, int cloMaxDimLevel)
        {
            var cloSchedule = new ContainerParameter<CLOScene>(FeatureCloStrings.Schedule, "");

            //get time steps
            float stepWorkingHours = cloMaxWorkingHours / 14f;

            // Fifteen scenes with fourteen gaps put the last scene at cloMaxWorkingHours; with 70
            // hours the step is 5 and the hours run 0, 5, ..., 70.
            float currentWorkingHours = 0;
            for (int i = 0; i < 15; i++)
            {
                // The dim level rises with the square of i and is truncated: i = 0 gives 1, i = 10
                // gives 6, and i = 14 gives 10.8, stored as 10.
                var scene = new CLOScene(stepValue, cloMaxWorkingHours, cloMaxDimLevel)
                {
                    WorkingHours = { Value = (int)currentWorkingHours },
                    DimLevel = { Value = (int)(1d + i * i / 20d) }
                };

                currentWorkingHours += stepWorkingHours;

                cloSchedule.Parameters.Add(scene);
            }
            return cloSchedule;
        }


        public static ContainerParameter<CLOScene> GetLineairSchedule(int stepValue, int cloMaxWorkingHours, int cloMaxDimLevel, int numberOfScenes, int startLevel, int stopLevel, int stopWorkingHours)
        {
            var cloSchedule = new ContainerParameter<CLOScene>(FeatureCloStrings.Schedule, "");

            //get time steps
            float stepWorkingHours = (float)stopWorkingHours / (float)(numberOfScenes - 1);
            float stepDimLevel = (float)(stopLevel - startLevel) / (float)(numberOfScenes - 1);

            // Dividing by numberOfScenes - 1 puts the first scene at startLevel and 0 hours and
            // the last at the stop values; for 4 scenes from 10 to 100 over 90 hours the levels
            // are 10, 40, 70, 100 at 0, 30, 60, 90 hours.
            float currentWorkingHours = 0;
            float currentDimLevel = startLevel;
            for (int i = 0; i < numberOfScenes; i++)
            {
                // The last dim level is set to stopLevel directly, because float accumulation and
                // truncation could leave it short; working hours get no such correction. With one
                // scene only this branch runs, so the zero divisor never reaches a stored value;
                // zero scenes give an empty container.
                var scene = new CLOScene(stepValue, cloMaxWorkingHours, cloMaxDimLevel)
                {
                    DimLevel = { Value = i == numberOfScenes - 1 ? stopLevel : (int)currentDimLevel },
                    WorkingHours = { Value = (int)currentWorkingHours }
                };

                currentWorkingHours += stepWorkingHours;
                currentDimLevel += stepDimLevel;

                cloSchedule.Parameters.Add(scene);
            }
            return cloSchedule;
        }

        public static ContainerParameter<CLOScene> RemoveDuplicateScenes(ContainerParameter<CLOScene> schedule)
        {
            // Each scene is compared with Equals against its neighbour in the input, not against
            // the last kept scene, so a run of equal scenes shrinks to its first. Fewer than two
            // scenes returns the same instance.
            if (schedule.Parameters.Count >= 2)
            {
                var result = new ContainerParameter<CLOScene>(FeatureCloStrings.Schedule, "");

                result.Parameters.Add(schedule.Parameters[0]);
                for (int i = 1; i < schedule.Parameters.Count; i++)
                {
                    if (!schedule.Parameters[i].Equals(schedule.Parameters[i - 1]))
                    {
                        result.Parameters.Add(schedule.Parameters[i]);
                    }
                }
                return result;
            }
            return schedule;
        }

        ///<summary>
        ///
        /// This function removes a scene if it has the same time and the same dim level as the scene before it
        ///
        ///</summary>

        public static System.Collections.Generic.List<CloScene> RemoveDuplicateScenes(System.Collections.Generic.List<CloScene> scenes)
        {
            // As in the container overload, a list shorter than two is returned as is, not copied;
            // times 0, 0, 5 with dim levels 1, 1, 1 drop the second scene.
            if (scenes.Count >= 2)
            {
                var result = new System.Collections.Generic.List<CloScene>();

                result.Add(scenes[0]);
                for (int i = 1; i < scenes.Count; i++)
                {
                    //get current scene workinghours
                    int currentWorkingHours = scenes[i].Time;
                    int previousWorkingHours = scenes[i - 1].Time;

                    if (currentWorkingHours == previousWorkingHours)
                    {
                        if (scenes[i].DimLevel != scenes[i - 1].DimLevel)
                        {
                            result.Add(scenes[i]);
                        }
                    }
                    else
                    {
                        result.Add(scenes[i]);
                    }
                }

                return result;
            }
            return scenes;
        }
        #endregion
    }
}
