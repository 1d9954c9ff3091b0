namespace Utility.Constants
{
    /// <summary>
    /// Lamp type ids of the lamps embedded in drivers at goods out, as the lamp selection reads them
    /// from a driver. (The ids are not given in the sources; these are distinct numbers of their own.)
    /// </summary>
    public static class GoodsOutEmbeddedLamps
    {
        public static class TYPES
        {
            public const int LAMP_TYPE_GOODS_OUT_H_TYPE = 1;
            public const int LAMP_TYPE_GOODS_OUT_SINGLE_LINE_H_COMPACT_TYPE = 2;
            public const int LAMP_TYPE_GOODS_OUT_H_COMPACT = 3;
            public const int LAMP_TYPE_GOODS_OUT_CALIBRATION_ALIGNMENT = 4;
            public const int LAMP_TYPE_GOODS_OUT_A_STAR_Plus = 5;
            public const int LAMP_TYPE_GOODS_OUT_S = 6;
            public const int LAMP_TYPE_GOODS_OUT_S_COMPACT = 7;
            public const int LAMP_TYPE_GOODS_OUT_SINGLE_LINE_S_COMPACT = 8;
            public const int LAMP_TYPE_GOODS_OUT_SHORT = 9;
            public const int LAMP_TYPE_GOODS_OUT_LONG = 10;
            public const int LAMP_TYPE_GOODS_OUT_A_STAR = 11;
            public const int LAMP_TYPE_GOODS_OUT_SHORT_SINGLE_LINE = 12;
            public const int LAMP_TYPE_GOODS_OUT_LONG_DOUBLE_LINE = 13;
            public const int LAMP_TYPE_GOODS_OUT_SPOTLIGHT = 14;
            public const int LAMP_TYPE_SLIM_LED = 15;
        }
    }
}
