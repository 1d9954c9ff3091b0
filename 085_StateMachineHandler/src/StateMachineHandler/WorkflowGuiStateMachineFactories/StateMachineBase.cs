/*
 * Holds two helpers used by the factories. StandardStateMachine checks a list of activity types
 * against a fixed set of ActivitiesTypes members. IsDebugMode maps the current application profile
 * to a flag that several factories pass to LogDevicePropertiesActivity.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using DevLayer.DevicesHandling;
using Utility;
using SystemControllerCommands.Commands.Devices;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    public class StateMachineBase
    {
        /// <summary>
        /// Walks the list in order and throws on the first member not named in the switch. Every
        /// named member just breaks, and no transition is added to the returned StateMachine. An
        /// empty list returns a new empty machine.
        /// </summary>
        public StateMachine StandardStateMachine(List<ActivitiesTypes> acquiredActivities)
        {
            var stateMachine = new StateMachine();

            foreach (var currentActivity in acquiredActivities)
            {
                switch (currentActivity)
                {
                    case ActivitiesTypes.PrepareSystemActivity:
                        break;
                    case ActivitiesTypes.CheckSchedulerActivity:
                        break;
                    case ActivitiesTypes.AllowSelectSchedulerActivity:
                        break;
                    case ActivitiesTypes.AnyActivity:
                        break;
                    case ActivitiesTypes.CreateReportActivity:
                        break;
                    case ActivitiesTypes.ExecuteScheduleActivity:
                        break;
                    case ActivitiesTypes.FeatureStatusActivity:
                        break;
                    case ActivitiesTypes.FinalizeCommunicationActivity:
                        break;
                    case ActivitiesTypes.InitializeCommunicationActivity:
                        break;
                    case ActivitiesTypes.OpenFileActivity:
                        break;
                    case ActivitiesTypes.RefreshActivity:
                        break;
                    case ActivitiesTypes.SchedulerDesignerActivity:
                        break;
                    case ActivitiesTypes.StopExecuteScheduleActivity:
                        break;
                    case ActivitiesTypes.ConfigureVelvonixDeviceActivity:
                        break;
                    case ActivitiesTypes.FieldParameterActivity:
                        break;
                    case ActivitiesTypes.IdentifyDeviceActivity:
                        break;
                    case ActivitiesTypes.LogDevicePropertiesActivity:
                        break;
                    case ActivitiesTypes.ProgramRS232WorkflowDeviceActivity:
                        break;
                    case ActivitiesTypes.StopActivity:
                        break;
                    case ActivitiesTypes.TraceabilityActivity:
                        break;
                    case ActivitiesTypes.SelectExecutionModeActivity:
                        break;
                    case ActivitiesTypes.DaliFactoryNewActivity:
                        break;
                    case ActivitiesTypes.LoadScheduleFileActivity:
                        break;
                    default:
                        // Any ActivitiesTypes value without a case lands here, including values
                        // added to the enum later.
                        throw new Exception(Strings.Error_Invalid_Enum_Member);
                }
            }
            return stateMachine;
        }

        /// <summary>
        /// Reads the profile from ApplicationProfileSwitcher each call, so the result follows the
        /// profile that is current at that moment.
        /// </summary>
        public bool IsDebugMode()
        {
            ApplicationProfile appProfile = ApplicationProfileSwitcher.GetCurrentProfile();
            // Returns true for Debug, ComConsole, ComGui, DeviceIdentification and DaliFactoryNew.
            // Every other profile returns false.
            if ((appProfile == ApplicationProfile.Debug) || (appProfile == ApplicationProfile.ComConsole) ||
                (appProfile == ApplicationProfile.ComGui) || (appProfile == ApplicationProfile.DeviceIdentification)
                || (appProfile == ApplicationProfile.DaliFactoryNew))
                return true;

            return false;
        }
    }
}
