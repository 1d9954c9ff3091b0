// Stand-in for the vendor DALI SDK (IOLab.Dali): command objects, results and addresses as the
// DALI communication module calls them. Command ids follow the module's numbering: 0x00-0xFF are
// the standard commands (the opcode), 0x100 and up the special commands, -1 direct arc power.

namespace IOLab.Dali
{
    /// <summary>
    /// Outcome of one bus exchange. OK and Success are the same value.
    /// </summary>
    public enum DaliResults
    {
        OK = 0,
        Success = 0,
        NoDataAvail,
        Collision,
        NoAnswer,
        FrameError,
        BACSError
    }

    public interface IDaliObject
    {
        /// <summary>
        /// True when the gear answers the command with a backward frame.
        /// </summary>
        bool Query { get; }

        int CommandId { get; }

        string Name { get; }
    }

    public static class DaliUtils
    {
        private const int DIRECT_ARC_POWER = -1;
        private const int LAST_SPECIAL_COMMAND = 0x113;

        /// <summary>
        /// Returns the command for an id, or null for an id that names none.
        /// </summary>
        public static IDaliObject Convert(int cmdId)
        {
            if (cmdId == DIRECT_ARC_POWER || (cmdId >= 0 && cmdId <= LAST_SPECIAL_COMMAND))
                return new BaseTypes.DaliObject(cmdId);
            return null;
        }
    }

    /// <summary>
    /// Addresses as the address byte carries them: the short address shifted left by one.
    /// </summary>
    public enum DaliAddress
    {
        ShortAddress0 = 0, ShortAddress1 = 2, ShortAddress2 = 4, ShortAddress3 = 6, ShortAddress4 = 8,
        ShortAddress5 = 10, ShortAddress6 = 12, ShortAddress7 = 14, ShortAddress8 = 16, ShortAddress9 = 18,
        ShortAddress10 = 20, ShortAddress11 = 22, ShortAddress12 = 24, ShortAddress13 = 26, ShortAddress14 = 28,
        ShortAddress15 = 30, ShortAddress16 = 32, ShortAddress17 = 34, ShortAddress18 = 36, ShortAddress19 = 38,
        ShortAddress20 = 40, ShortAddress21 = 42, ShortAddress22 = 44, ShortAddress23 = 46, ShortAddress24 = 48,
        ShortAddress25 = 50, ShortAddress26 = 52, ShortAddress27 = 54, ShortAddress28 = 56, ShortAddress29 = 58,
        ShortAddress30 = 60, ShortAddress31 = 62, ShortAddress32 = 64, ShortAddress33 = 66, ShortAddress34 = 68,
        ShortAddress35 = 70, ShortAddress36 = 72, ShortAddress37 = 74, ShortAddress38 = 76, ShortAddress39 = 78,
        ShortAddress40 = 80, ShortAddress41 = 82, ShortAddress42 = 84, ShortAddress43 = 86, ShortAddress44 = 88,
        ShortAddress45 = 90, ShortAddress46 = 92, ShortAddress47 = 94, ShortAddress48 = 96, ShortAddress49 = 98,
        ShortAddress50 = 100, ShortAddress51 = 102, ShortAddress52 = 104, ShortAddress53 = 106, ShortAddress54 = 108,
        ShortAddress55 = 110, ShortAddress56 = 112, ShortAddress57 = 114, ShortAddress58 = 116, ShortAddress59 = 118,
        ShortAddress60 = 120, ShortAddress61 = 122, ShortAddress62 = 124, ShortAddress63 = 126,
        Broadcast = 254
    }

    public static class DeviceCommunicationInstruction
    {
        /// <summary>
        /// Milliseconds gear needs after RESET or RANDOMISE before it answers again.
        /// </summary>
        public const double ResetDelayTime = 300;
    }

    public class Dali_RESET : BaseTypes.DaliObject { public Dali_RESET() : base(0x20) { } }
    public class Dali_SET_SHORT_ADDRESS : BaseTypes.DaliObject { public Dali_SET_SHORT_ADDRESS() : base(0x80) { } }
    public class Dali_ENABLE_WRITE_MEMORY : BaseTypes.DaliObject { public Dali_ENABLE_WRITE_MEMORY() : base(0x81) { } }
    public class Dali_QUERY_CONTROL_GEAR : BaseTypes.DaliObject { public Dali_QUERY_CONTROL_GEAR() : base(0x91) { } }
    public class Dali_QUERY_MISSING_SHORT_ADDRESS : BaseTypes.DaliObject { public Dali_QUERY_MISSING_SHORT_ADDRESS() : base(0x96) { } }
    public class Dali_QUERY_RANDOM_ADDRESS_H : BaseTypes.DaliObject { public Dali_QUERY_RANDOM_ADDRESS_H() : base(0xC2) { } }
    public class Dali_QUERY_RANDOM_ADDRESS_M : BaseTypes.DaliObject { public Dali_QUERY_RANDOM_ADDRESS_M() : base(0xC3) { } }
    public class Dali_QUERY_RANDOM_ADDRESS_L : BaseTypes.DaliObject { public Dali_QUERY_RANDOM_ADDRESS_L() : base(0xC4) { } }
    public class Dali_READ_MEMORY_LOCATION : BaseTypes.DaliObject { public Dali_READ_MEMORY_LOCATION() : base(0xC5) { } }
    public class Dali_TERMINATE : BaseTypes.DaliObject { public Dali_TERMINATE() : base(0x100) { } }
    public class Dali_DTR0 : BaseTypes.DaliObject { public Dali_DTR0() : base(0x101) { } }
    public class Dali_INITIALISE : BaseTypes.DaliObject { public Dali_INITIALISE() : base(0x102) { } }
    public class Dali_RANDOMISE : BaseTypes.DaliObject { public Dali_RANDOMISE() : base(0x103) { } }
    public class Dali_COMPARE : BaseTypes.DaliObject { public Dali_COMPARE() : base(0x104) { } }
    public class Dali_WITHDRAW : BaseTypes.DaliObject { public Dali_WITHDRAW() : base(0x105) { } }
    public class Dali_SEARCHADDRH : BaseTypes.DaliObject { public Dali_SEARCHADDRH() : base(0x108) { } }
    public class Dali_SEARCHADDRM : BaseTypes.DaliObject { public Dali_SEARCHADDRM() : base(0x109) { } }
    public class Dali_SEARCHADDRL : BaseTypes.DaliObject { public Dali_SEARCHADDRL() : base(0x10A) { } }
    public class Dali_PROGRAM_SHORT_ADDRESS : BaseTypes.DaliObject { public Dali_PROGRAM_SHORT_ADDRESS() : base(0x10B) { } }
    public class Dali_DTR1 : BaseTypes.DaliObject { public Dali_DTR1() : base(0x111) { } }
    public class Dali_DTR2 : BaseTypes.DaliObject { public Dali_DTR2() : base(0x112) { } }
    public class Dali_WRITE_MEMORY_LOCATION : BaseTypes.DaliObject { public Dali_WRITE_MEMORY_LOCATION() : base(0x113) { } }
}

namespace IOLab.Dali.BaseTypes
{
    /// <summary>
    /// A command by id. Standard commands are sent with the opcode as second byte, special
    /// commands and direct arc power with the data byte.
    /// </summary>
    public class DaliObject : IDaliObject
    {
        public DaliObject(int commandId)
        {
            CommandId = commandId;
        }

        public int CommandId { get; }

        public string Name => GetType() == typeof(DaliObject) ? "0x" + CommandId.ToString("X2") : GetType().Name;

        public bool Query => (Opcode >= 0x90 && Opcode <= 0xC5) || Opcode >= 0xF1
            || CommandId == 0x104 || CommandId == 0x10C || CommandId == 0x10D || CommandId == 0x113;

        /// <summary>
        /// Configuration commands, INITIALISE and RANDOMISE only take effect when sent twice.
        /// </summary>
        public bool SendTwice => (Opcode >= 0x20 && Opcode <= 0x81) || CommandId == 0x102 || CommandId == 0x103;

        public bool IsSpecial => CommandId >= 0x100;

        public bool IsDirectArcPower => CommandId < 0;

        /// <summary>
        /// Second byte of a standard command; special commands have none.
        /// </summary>
        private int Opcode => CommandId >= 0 && CommandId < 0x100 ? CommandId : -1;

        /// <summary>
        /// First byte of a special command: 0xA1 for TERMINATE (0x100), then every second value.
        /// </summary>
        public byte SpecialOpcode => (byte)(0xA1 + 2 * (CommandId - 0x100));
    }
}
