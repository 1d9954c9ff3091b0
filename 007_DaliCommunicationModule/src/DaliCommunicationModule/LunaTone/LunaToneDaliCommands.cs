/*
 * Lists the DALI commands as named numbers for the LunaTone side of this module. Codes 0x00 to
 * 0xFF follow the DALI standard's addressed command byte: arc power commands, then configuration,
 * then queries, then application-extended commands. Codes from 0x100 on do not fit in a byte. They
 * stand for the DALI special commands, which are sent without a short address, so they are kept
 * apart from the byte codes. Most families are laid out as a base plus an index, so the code for
 * scene, group or register n is found by adding n to the first code of its family.
 */
namespace DaliCommunicationModule.LunaTone
{
    internal enum LunaToneDaliCommands
    {
        /**************** direct arc power commands ****************/
        //! parameter:0-255
        
        CmdOff = 0x00,
        
        /// <summary>
        /// Up and Down fade for a fixed time at the current fade rate. Step up and step down move
        /// one level at once, without fading.
        /// </summary>
        CmdUp = 0x01,
        
        CmdDown = 0x02,
        
        CmdStepUp = 0x03,
        
        CmdStepDown = 0x04,
        
        CmdRecallMax = 0x05,
        
        CmdRecallMin = 0x06,
        
        CmdStepdownAndOff = 0x07,
        
        CmdOnAndStepup = 0x08,
        
        /// <summary>
        /// DALI lets a gear treat the following direct arc power values as one sequence while this
        /// is active.
        /// </summary>
        CmdEnableDapcSequence = 0x09,

        /* gotoscene */
        
        CmdGotoScene0 = 0x10,
        
        /// <summary>
        /// Go to scene n is 0x10 + n; for example, scene 5 gives 0x15. The 16 members run to scene
        /// 15 at 0x1F.
        /// </summary>
        CmdGotoScene1 = 0x11,
        
        CmdGotoScene2 = 0x12,
        
        CmdGotoScene3 = 0x13,
        
        CmdGotoScene4 = 0x14,
        
        CmdGotoScene5 = 0x15,
        
        CmdGotoScene6 = 0x16,
        
        CmdGotoScene7 = 0x17,
        
        CmdGotoScene8 = 0x18,
        
        CmdGotoScene9 = 0x19,
        
        CmdGotoScene10 = 0x1A,
        
        CmdGotoScene11 = 0x1B,
        
        CmdGotoScene12 = 0x1C,
        
        CmdGotoScene13 = 0x1D,
        
        CmdGotoScene14 = 0x1E,
        
        CmdGotoScene15 = 0x1F,
        
        /// <summary>
        /// Under DALI, configuration commands from 0x20 through 0x81 take effect only when a gear
        /// receives them twice within 100 ms.
        /// </summary>
        CmdReset = 0x20,
        
        /// <summary>
        /// Copies the gear's actual level into DTR, so a later store command can reuse that level.
        /// </summary>
        CmdStoreActuallevelToDtr = 0x21,
        
        /// <summary>
        /// Each store command from here to 0x2F writes the value held in DTR into the named
        /// setting. So CmdDtr, at 0x101, must carry the value first.
        /// </summary>
        CmdStoreMaxLevel = 0x2A,
        
        CmdStoreMinLevel = 0x2B,
        
        CmdStoreSysfailLevel = 0x2C,
        
        CmdStorePwronLevel = 0x2D,
        
        CmdStoreFadetime = 0x2E,
        
        CmdStoreFaderate = 0x2F,

        /* store scene x */
        
        CmdStoreScene0 = 0x40,
        
        /// <summary>
        /// Store scene n (0x40 + n) saves DTR as the level for that scene; for example, scene 10
        /// gives 0x4A. Remove from scene n is 0x50 + n.
        /// </summary>
        CmdStoreScene1 = 0x41,
        
        CmdStoreScene2 = 0x42,
        
        CmdStoreScene3 = 0x43,
        
        CmdStoreScene4 = 0x44,
        
        CmdStoreScene5 = 0x45,
        
        CmdStoreScene6 = 0x46,
        
        CmdStoreScene7 = 0x47,
        
        CmdStoreScene8 = 0x48,
        
        CmdStoreScene9 = 0x49,
        
        CmdStoreScene10 = 0x4A,
        
        CmdStoreScene11 = 0x4B,
        
        CmdStoreScene12 = 0x4C,
        
        CmdStoreScene13 = 0x4D,
        
        CmdStoreScene14 = 0x4E,
        
        CmdStoreScene15 = 0x4F,

        /* remove from scene x*/
        
        CmdRemoveFromScene0 = 0x50,
        
        CmdRemoveFromScene1 = 0x51,
        
        CmdRemoveFromScene2 = 0x52,
        
        CmdRemoveFromScene3 = 0x53,
        
        CmdRemoveFromScene4 = 0x54,
        
        CmdRemoveFromScene5 = 0x55,
        
        CmdRemoveFromScene6 = 0x56,
        
        CmdRemoveFromScene7 = 0x57,
        
        CmdRemoveFromScene8 = 0x58,
        
        CmdRemoveFromScene9 = 0x59,
        
        CmdRemoveFromScene10 = 0x5A,
        
        CmdRemoveFromScene11 = 0x5B,
        
        CmdRemoveFromScene12 = 0x5C,
        
        CmdRemoveFromScene13 = 0x5D,
        
        CmdRemoveFromScene14 = 0x5E,
        
        CmdRemoveFromScene15 = 0x5F,

        /* add to grp x */
        
        CmdAddToGroup0 = 0x60,
        
        /// <summary>
        /// Add to group n is 0x60 + n, and remove from group n is 0x70 + n; for example, group 12
        /// gives 0x6C to add and 0x7C to remove. This gives 16 groups, numbered 0 to 15.
        /// </summary>
        CmdAddToGroup1 = 0x61,
        
        CmdAddToGroup2 = 0x62,
        
        CmdAddToGroup3 = 0x63,
        
        CmdAddToGroup4 = 0x64,
        
        CmdAddToGroup5 = 0x65,
        
        CmdAddToGroup6 = 0x66,
        
        CmdAddToGroup7 = 0x67,
        
        CmdAddToGroup8 = 0x68,
        
        CmdAddToGroup9 = 0x69,
        
        CmdAddToGroup10 = 0x6A,
        
        CmdAddToGroup11 = 0x6B,
        
        CmdAddToGroup12 = 0x6C,
        
        CmdAddToGroup13 = 0x6D,
        
        CmdAddToGroup14 = 0x6E,
        
        CmdAddToGroup15 = 0x6F,

        /* remove from group x */
        
        CmdRemoveFromGroup0 = 0x70,
        
        CmdRemoveFromGroup1 = 0x71,
        
        CmdRemoveFromGroup2 = 0x72,
        
        CmdRemoveFromGroup3 = 0x73,
        
        CmdRemoveFromGroup4 = 0x74,
        
        CmdRemoveFromGroup5 = 0x75,
        
        CmdRemoveFromGroup6 = 0x76,
        
        CmdRemoveFromGroup7 = 0x77,
        
        CmdRemoveFromGroup8 = 0x78,
        
        CmdRemoveFromGroup9 = 0x79,
        
        CmdRemoveFromGroup10 = 0x7A,
        
        CmdRemoveFromGroup11 = 0x7B,
        
        CmdRemoveFromGroup12 = 0x7C,
        
        CmdRemoveFromGroup13 = 0x7D,
        
        CmdRemoveFromGroup14 = 0x7E,
        
        CmdRemoveFromGroup15 = 0x7F,
        
        /// <summary>
        /// Takes the new short address from DTR.
        /// </summary>
        CmdStoreShortAddr = 0x80,
        
        /// <summary>
        /// Must come before memory writes, since a gear accepts only the writes that follow it.
        /// </summary>
        CmdEnableWriteMemory = 0x81,

        /*************** queries ***********/
        
        CmdQueryStatus = 0x90,
        
        /// <summary>
        /// The codes from 0x90 on are queries. A gear answers them with a backward frame, or with
        /// no frame, which DALI reads as "no" for the yes/no queries.
        /// </summary>
        CmdQueryControlGear = 0x91,
        
        CmdQueryLampfailure = 0x92,
        
        CmdQueryLampPoweron = 0x93,
        
        CmdQueryLimitError = 0x94,
        
        CmdQueryResetState = 0x95,
        
        CmdQueryMissingShortaddr = 0x96,
        
        CmdQueryVersionnumber = 0x97,
        
        CmdQueryContentDtr = 0x98,
        
        CmdQueryDevicetype = 0x99,
        
        CmdQueryPhysicalMinimumlevel = 0x9A,
        
        CmdQueryPowerFailure = 0x9B,
        
        CmdQueryContentDtr1 = 0x9C,
        
        CmdQueryContentDtr2 = 0x9D,
        
        CmdQueryActualLevel = 0xA0,
        
        CmdQueryMaxLevel = 0xA1,
        
        CmdQueryMinLevel = 0xA2,
        
        CmdQueryPoweronLevel = 0xA3,
        
        CmdQuerySysfaillevel = 0xA4,
        
        /// <summary>
        /// A single answer byte packs both values: fade time in the high nibble and fade rate in
        /// the low nibble.
        /// </summary>
        CmdQueryFadetimeFaderate = 0xA5,
        
        CmdQueryScenelevel0 = 0xB0,
        
        CmdQueryScenelevel1 = 0xB1,
        
        CmdQueryScenelevel2 = 0xB2,
        
        CmdQueryScenelevel3 = 0xB3,
        
        CmdQueryScenelevel4 = 0xB4,
        
        CmdQueryScenelevel5 = 0xB5,
        
        CmdQueryScenelevel6 = 0xB6,
        
        CmdQueryScenelevel7 = 0xB7,
        
        CmdQueryScenelevel8 = 0xB8,
        
        CmdQueryScenelevel9 = 0xB9,
        
        CmdQueryScenelevel10 = 0xBA,
        
        CmdQueryScenelevel11 = 0xBB,
        
        CmdQueryScenelevel12 = 0xBC,
        
        CmdQueryScenelevel13 = 0xBD,
        
        CmdQueryScenelevel14 = 0xBE,
        
        CmdQueryScenelevel15 = 0xBF,
        
        /// <summary>
        /// Together, the two group queries give a 16-bit membership mask. The first covers groups 0
        /// to 7 and the second groups 8 to 15, one bit for each group.
        /// </summary>
        CmdQueryGroups07 = 0xC0,
        
        CmdQueryGroups815 = 0xC1,
        
        /// <summary>
        /// Returns one byte each, high, middle and low, of the gear's 24-bit random address.
        /// </summary>
        CmdQueryRandomaddressH = 0xC2,
        
        CmdQueryRandomaddressM = 0xC3,
        
        CmdQueryRandomaddressL = 0xC4,
        
        /// <summary>
        /// Reads the byte at the bank given by DTR1 and the location given by DTR, then moves DTR
        /// on by one. This lets repeated queries read bytes one after another.
        /// </summary>
        CmdReadMemoryLocation = 0xC5,

        /*********************** Special commands ***********/
        
        CmdRest = 0xE0,
        
        /// <summary>
        /// Under DALI, codes from 0xE0 to 0xFF apply only to the device type chosen just before
        /// with CmdEnabledevicetypex. This is why the emergency commands here share their values
        /// with other device types.
        /// </summary>
        CmdInhibit = 0xE1,
        
        CmdRelightResetinhibit = 0xE2,
        //device type 2 Emergency

        /* start function test */
        
        CmdStartFunctiontest = 0xE3,

        /* start function duration test */
        
        CmdStartDurationtest = 0xE4,
        
        CmdStopTest = 0xE5,

        /*reset function test done / fault flag */
        
        CmdResetFunctiontestdone = 0xE6,

        /*reset durationtest done / fault flag */
        
        CmdResetDurationtestdone = 0xE7,
        
        CmdResetLamptime = 0xE8,
        
        CmdStoreEmergencylevel = 0xE9,
        
        CmdStoreTestdelaytiminghigh = 0xEA,
        
        CmdStoreTestdelaytiminglow = 0xEB,
        
        CmdStoreFunctiontestinterval = 0xEC,
        
        CmdStoreDurationtestinterval = 0xED,
        
        CmdStoreTestexecutiontimeout = 0xEE,
        
        CmdStoreProlongtime = 0xEF,
        
        CmdStartIdentification = 0xF0,

        /* DALI 0.2 queries */
        
        CmdQueryBatterycharge = 0xF1,
        
        /// <summary>
        /// Which timing value this returns depends on the value in DTR when it is sent.
        /// </summary>
        CmdQueryTesttiming = 0xF2,
        
        CmdQueryDurationtestresult = 0xF3,
        
        CmdQueryLampemergencytime = 0xF4,
        
        CmdQueryLamptotaloperationtime = 0xF5,
        
        CmdQueryEmergencylevel = 0xF6,
        
        CmdQueryEmergencyminlevel = 0xF7,
        
        CmdQueryEmergencymaxlevel = 0xF8,
        
        CmdQueryRatedduration = 0xF9,
        
        CmdQueryEmergencymode = 0xFA,
        
        CmdQueryFeatures = 0xFB,
        
        CmdQueryFailurestatus = 0xFC,
        
        CmdQueryEmergencystatus = 0xFD,
        
        CmdQueryExtendedVersionnumber = 0xFF,
        
        /// <summary>
        /// The special commands begin here. They stand for the DALI commands that take no short
        /// address and are used for addressing, for DTR loading and for picking the device type.
        /// </summary>
        CmdTerminate = 0x100,
        
        CmdDtr = 0x101,
        
        CmdInitialise = 0x102,
        
        CmdRandomise = 0x103,
        
        /// <summary>
        /// After Searchaddrh, Searchaddrm and Searchaddrl set a 24-bit search address, Compare is
        /// answered by every gear whose random address is at most that value. This allows a binary
        /// search for the lowest address.
        /// </summary>
        CmdCompare = 0x104,
        
        CmdWithdraw = 0x105,
        
        CmdSearchaddrh = 0x108,
        
        CmdSearchaddrm = 0x109,
        
        CmdSearchaddrl = 0x10A,
        
        /// <summary>
        /// Programs the short address of the gear that the search address matches. Withdraw then
        /// takes that gear out of later Compare rounds.
        /// </summary>
        CmdProgramshortaddr = 0x10B,
        
        CmdVerifyshortaddr = 0x10C,
        
        CmdQueryshortaddr = 0x10D,
        
        CmdPhysicalselection = 0x10E,
        
        CmdEnabledevicetypex = 0x110,

        /*dtr1 = direct commando */
        
        CmdDtr1 = 0x111,

        /* dtr2 = direct command */
        
        CmdDtr2 = 0x112,
        
        /// <summary>
        /// Writes into the bank and location given by DTR1 and DTR. It works only after
        /// CmdEnableWriteMemory.
        /// </summary>
        CmdWriteMemoryLocation = 0x113,
        
        /// <summary>
        /// This lies outside both the byte range and the special command range, so no DALI code
        /// table gives it a meaning.
        /// </summary>
        CmdDirectLightControl = 999
    }
}
