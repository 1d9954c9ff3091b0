/*
 * Holds one scene: fade, dim level, a time of day and an index. Equals compares all five values,
 * while CompareTo orders scenes only by hour and minute, so a sorted list puts them in time-of-day
 * order.
 */
using System;

using Utility;
using CommLayerInterface;

namespace FeatureDynadimmer
{
    public class DynadimScriptScene : IEquatable<DynadimScriptScene> , IComparable
    {
        public DynadimScriptScene(int fade, int dimLevel, int hour, int minute, int index)
        {
            SceneIndex = index;
            Fade = fade;
            DimLevel = dimLevel;
            Hour = hour;
            Minute = minute;
        }

        /// <summary>
        /// SceneIndex stays 0, so scenes built with this constructor differ in Equals only by their
        /// other four values.
        /// </summary>
        public DynadimScriptScene(int fade, int dimLevel, int hour, int minute)
        {
            SceneIndex = 0;
            Fade = fade;
            DimLevel = dimLevel;
            Hour = hour;
            Minute = minute;
        }

        /// <summary>
        /// Only the constructors set this value. Equals compares it, but CompareTo does not.
        /// </summary>
        public int SceneIndex
        {
            get;
            private set;
        }

        public int Fade
        {
            get;
            set;
        }

        public int DimLevel
        {
            get;
            set;
        }

        public int Hour
        {
            get;
            set;
        }

        public int Minute
        {
            get;
            set;
        }

        /// <summary>
        /// A null argument gives false. Otherwise all five values must match, SceneIndex included.
        /// </summary>
        public bool Equals(DynadimScriptScene other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                return Fade == other.Fade && DimLevel == other.DimLevel && Hour == other.Hour
                       && Minute == other.Minute && SceneIndex == other.SceneIndex;
            }
        }

        /// <summary>
        /// Compares Hour first, then Minute. Scenes at the same time give 0 even when Equals is
        /// false. For example, 7:30 against 7:45 has equal hours, so the minute check returns -1. A
        /// non-scene argument fails the direct cast with InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            DynadimScriptScene compareScene = (DynadimScriptScene)obj;

            if (Hour < compareScene.Hour)
            {
                return -1;
            }
            else if (Hour > compareScene.Hour)
            {
                return 1;
            }
            else if (Hour == compareScene.Hour)
            {
                if (Minute < compareScene.Minute)
                {
                    return -1;
                }
                else if (Minute > compareScene.Minute)
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
