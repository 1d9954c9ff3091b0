using ActivitiesInterface;
using Scheduler;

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
        None = RunSchedule,
        /// <summary>
        /// เกิดข้อผิดพลาดระหว่างทำกำหนดการ
        /// </summary>
		ErrorWhileExecutingSchedule,
		ExecuteSchedule = ErrorWhileExecutingSchedule,
	}



}
