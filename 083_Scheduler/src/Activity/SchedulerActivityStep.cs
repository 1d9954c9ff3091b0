using ActivitiesInterface;
using Scheduler;
using Scheduler.Activities.Interaction;

namespace Scheduler.Activity
{
    /// <summary>
    /// ขั้นตอนของ <see cref="SchedulerActivity"/>
    /// </summary>
    public enum SchedulerActivityStep
    {
        /// <summary>
        /// รันกำหนดการ
        /// </summary>
        RunSchedule,
        /// <summary>
        /// เกิดข้อผิดพลาดระหว่างทำกำหนดการ
        /// </summary>
		ErrorWhileExecutingSchedule,
	}



}
