/*
 * Data-free schedule item whose display text is one fixed resource.
 */
#region

using Utility;

#endregion

namespace Scheduler
{
    public class EndForItem : ScheduleItem
    {
        public override string ToString()
        {
            return SchedulerResources.hk;
        }
    }
}
