using System;
using System.Linq;
using System.Text;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

/// <summary>
/// This class validates the schedule of a CLO viewModel
/// for the clo lite device.
/// </summary>
internal static class ModelCallbacks
{
    #region Public

	/// <summary>
    ///     This method checks the number of scenes and validates the scenes of the schedule
    /// </summary>
    /// <param name="viewModel"></param>
    internal static void ValidateSceneCount(FeatureViewModel viewModel)
    {
        // throw exception if the viewmodel is null
        if (viewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        // Only a CLOViewModelData is accepted; a null from this cast is turned into an
        // ArgumentException below.
        CLOViewModelData cloModel = viewModel as CLOViewModelData;

        // throw exception if the given viewModel isn't a CLO viewModel
        if (cloModel == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, "CLO"));

        // if the schedule has more timeslots than the clo lite device has scenes
        if (cloModel.Schedule.Parameters.Count > cloModel.MaxNumberOfScenes)
            cloModel.Schedule.Status = ParameterStatus.Error;

        // Validate the scenes of the schedule
        ValidateSceneParameters(cloModel);

    }

    /// <summary>
    /// This method removes the scenes the clo lite device cannot hold
    /// and makes the remaining schedule consistent.
    /// </summary>
    /// <param name="viewModel"></param>
    internal static void TrimScenes(FeatureViewModel viewModel)
    {
        // throw exception if the viewmodel is null
        if (viewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        CLOViewModelData cloModel = viewModel as CLOViewModelData;

        // throw exception if the given viewModel isn't a CLO viewModel
        if (cloModel == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, "CLO"));

        // Copy the schedule to a temp variable
        ContainerParameter<CLOScene> scheduleTemp = cloModel.Schedule;

        // Remove the out of bound scenes from the schedule
        // Check the count of timeslots and remove the scenes before the last one that exceed MaxNumberOfScenes
        if (cloModel.Schedule.Parameters.Count > cloModel.MaxNumberOfScenes)
        {
            // RemoveRange starts at index Max-1 and keeps the original last scene. For example,
            // with 20 scenes and a maximum of 16, it removes 4 scenes starting at index 15,
            // leaving 16 scenes that still end with the old last one.
            int countToRemove = cloModel.MaxNumberOfScenes - 1;
            int rangeToRemove = cloModel.Schedule.Parameters.Count - cloModel.MaxNumberOfScenes;

            // scheduleTemp is the same object as cloModel.Schedule, so this removal changes the
            // model's schedule directly.
            scheduleTemp.Parameters.RemoveRange(countToRemove, rangeToRemove);
        }

        // Make the schedule consistent
        ValidateScheduleConsistency(cloModel);

        // An empty schedule, whether it arrived empty or ended up empty, is flagged as an error.
        if (cloModel.Schedule.Parameters.Count != 0)
        {
            // Make sure the first scene starts at 0 working hours
            if (cloModel.Schedule.Parameters.Count > 0)
            {
                // This sets the first scene to zero a second time; ValidateScheduleConsistency has
                // already done so when the first scene had another value.
                cloModel.Schedule.Parameters[0].WorkingHours.Value = 0;
                cloModel.Schedule.Parameters[0].WorkingHours.Status = ParameterStatus.Normal;
            }
        }
        else
        {
            cloModel.Schedule.Status = ParameterStatus.Error;
            cloModel.Schedule.StatusMessage = Strings.CLOIncorrectScene;
        }

        // Last but not least sort the list
        cloModel.Schedule.Parameters.Sort();

    }

    #endregion

    #region Private
	
	/// <summary>
    ///     This method validates the scene parameters.
    ///     This does not include the custom validation
    /// </summary>
    /// <param name="viewModel">The viewmodel.</param>
    private static void ValidateSceneParameters(CLOViewModelData viewModel)
    {
        // If the validation failed no need to check this
        if (!viewModel.Schedule.IsValid)
            return;
        // These start at zero, but the first scene is checked on its own, so the starting values
        // never trigger a comparison.
        int previousWorkingHours = 0;
        int previousDimLevel = 0;
        int sceneCounter = 0;
        StringBuilder sb = new StringBuilder();

        // For each scene in the schedule
        foreach (CLOScene scene in viewModel.Schedule.Parameters)
        {
            // The first scene must start at 0 working hours
            if (sceneCounter == 0)
            {
                if (scene.WorkingHours.Value != 0)
                {
                    // The scene number in the message is 1-based, while sceneCounter is 0-based.
                    scene.WorkingHours.StatusMessage = string.Format(Strings.CLOIncorrectWorkingHours0, sceneCounter + 1);
                    scene.WorkingHours.Status = ParameterStatus.Error;
                }
            }
            else if (scene.WorkingHours.Value < previousWorkingHours)
            {
                // Decreasing and equal-hour errors are gathered for the whole schedule and
                // reported on the schedule itself, not on the single scene.
                sb.Append(string.Format(Strings.CLOIncorrectWorkingHoursHigher, sceneCounter + 1));
            } else if (scene.WorkingHours.Value == previousWorkingHours && scene.DimLevel.Value != previousDimLevel)
            {
                sb.Append(string.Format(Strings.CLOIncorrectWorkingHoursSame, sceneCounter + 1));
            }

            // Set the values
            previousWorkingHours = scene.WorkingHours.Value;
            // The values of each scene become the baseline, even when that scene was in error, so
            // each scene is checked only against the one before it.
            previousDimLevel = scene.DimLevel.Value;
            sceneCounter += 1;
        }

        // The schedule status is set only when errors were found; an existing error status is
        // never cleared here.
        if (sb.Length > 0)
        {
            viewModel.Schedule.StatusMessage = sb.ToString();
            viewModel.Schedule.Status = ParameterStatus.Error;
        }

    }

    /// <summary>
    /// This method is custom validation
    /// Doesn't include the clo models
    /// It based on the information from the line
    /// </summary>
    /// <param name="viewModel"></param>
    private static void ValidateScheduleConsistency(CLOViewModelData viewModel)
    {
        int previousWorkingHours = 0;
        int previousDimLevel = 0;
        int sceneCounter = 0;
        foreach (CLOScene scene in viewModel.Schedule.Parameters)
        {
            // The first scene always starts at 0 working hours
            if (sceneCounter == 0)
            {
                if (scene.WorkingHours.Value != 0)
                {
                    // Correcting the scene in place makes the later scenes compare against zero.
                    viewModel.Schedule.Parameters[0].WorkingHours.Value = 0;
                    viewModel.Schedule.Parameters[0].WorkingHours.Status = ParameterStatus.Normal;
                }
            }
            // Set the working hours to at least the previous working hours
            else if (scene.WorkingHours.Value < previousWorkingHours)
            {
                // A scene whose hours go down is raised to the previous scene's hours, so the
                // hours never decrease.
                viewModel.Schedule.Parameters[sceneCounter].WorkingHours.Value = previousWorkingHours;
                scene.WorkingHours.Status = ParameterStatus.Normal;
            }
            else if (scene.WorkingHours.Value == previousWorkingHours && scene.DimLevel.Value != previousDimLevel)
            {
                // Two scenes at the same hour must share a dim level, so the later scene takes the
                // earlier scene's level.
                viewModel.Schedule.Parameters[sceneCounter].DimLevel.Value = previousDimLevel;
                scene.DimLevel.Status = ParameterStatus.Normal;
            }

            // These are read after the corrections, so the next scene is compared with the
            // corrected values.
            previousWorkingHours = scene.WorkingHours.Value;
            previousDimLevel = scene.DimLevel.Value;
            sceneCounter += 1;
        }
    }

	#endregion
}
