using NetworkLayout;
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;

namespace Scheduler.Activity
{
    /// <summary>
    /// กิจกรรมสำหรับการโหลดไฟล์กำหนดการ
    /// </summary>
    public interface ILoadScheduleFileActivityContent:IActivityContent
    {
        /// <summary>
        /// ตำแหน่งของไฟล์กำหนดการแบบวนลูป
        /// </summary>
        string SchedulerFileLocation { get; set; }
        /// <summary>
        /// ตำแหน่งของไฟล์กำหนการแบบช๊อตเดียว
        /// </summary>
        string SingleShotSchedulerFileLocation { get; set; }
        /// <summary>
        /// ขั้นตอน และ ข้อความของ gui อย่างในรูปแบบที่กำหนดไว้ใน <see cref="ActivityResources"/>
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { get; set; }
        /// <summary>
        /// ชนิดของกำหนดการสัมพันธ์กับกำหนดการ
        /// </summary>
        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
 
        /// <summary>
        /// ตัว  Comm ของกำหนดการ ซึ่งได้มาจาก master Comm
        /// </summary>
        ICommunicationManager CommunicationManager { get; set; }

        ExitCode LastExitCode { set; }
        /// <summary>
        /// ตัวคลัสเลเยอร์ ซึ่งได้มาจาก ตัว comm
        /// </summary>
        DeviceLayerInterface.IDeviceLayer DevLayer { get; }
        /// <summary>
        /// ตั้งค่าขั้นตอนปัจจุบัน
        /// </summary>
        void SetCurrentStep(string step);
    }

    /// <summary>
    /// ขั้นตอนของ<see cref="LoadScheduleFileActivity"/>
    /// </summary>
    public enum LoadScheduleFileActivityStep
    {
        /// <summary>
        /// โหลดไฟล์กำหนดการไว้ที่ <see cref="ILoadScheduleFileActivityContent.SchedulerFileLocation"/>
        /// </summary>
        LoadScheduleFile, 
        None = LoadScheduleFile,
        /// <summary>
        /// เกิดปัญหาการเปิดไฟล์กำหนดการ
        /// </summary>
        ScheduleFileError,
        LoadSchedulerState = ScheduleFileError,
        /// <summary>
        /// เกิดปัญหาการเปิดไฟล์กำหนดการช๊อตเดี่ยว
        /// </summary>
        SingleShotFileError,
        LoadSingleState = SingleShotFileError
    }
    /// <summary>
    /// ชนิดของไฟล์กำหนดการ
    /// </summary>
    public enum ScheduleFileTypes
    {
        /// <summary>
        /// ถูกเรียกเมื่อกำหนดการเริ่มนับ 1
        /// </summary>
        Configuration, 
        Single = Configuration,
        /// <summary>
        /// ถูกเรียกเมื่อกำหนดการนับสองขึ้นไป
        /// </summary>
        Load,
        Scheduler = Load,
        LoopSchedule = Load
    }
}
