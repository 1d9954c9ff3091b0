// Stand-in for the vendor DALI SDK (IOLab.DaliBuster2Driver): a simulated DALI bus of control
// gear. What the gear holds (addresses, memory banks, groups, levels) is set by the test or run
// that builds the bus; the gear answers forward frames the way IEC 62386-102 describes.
using System;
using System.Collections.Generic;

namespace IOLab.DaliBuster2Driver
{
    public class DaliBus
    {
        public List<ControlGear> Gear { get; } = new List<ControlGear>();

        /// <summary>
        /// Bus power as the interface's supply gives it; without it nothing is sent.
        /// </summary>
        public bool Powered { get; set; } = true;

        public ControlGear Add(ControlGear gear)
        {
            Gear.Add(gear);
            return gear;
        }

        /// <summary>
        /// Hands one forward frame to every gear and returns the answers given.
        /// </summary>
        public List<byte> Transmit(byte first, byte second, bool sentTwice)
        {
            var answers = new List<byte>();
            foreach (var gear in Gear)
            {
                var answer = gear.Receive(first, second, sentTwice);
                if (answer.HasValue)
                    answers.Add(answer.Value);
            }
            return answers;
        }
    }

    public class ControlGear
    {
        private const byte MASK = 0xFF;
        private const byte YES = 0xFF;
        private static readonly Random Random = new Random();

        private uint _searchAddress = 0xFFFFFF;
        private bool _initialising;
        private bool _withdrawn;
        private bool _writeEnabled;

        /// <summary>
        /// 0 to 63, or 255 for none.
        /// </summary>
        public byte ShortAddress { get; set; } = MASK;

        /// <summary>
        /// 24 bits.
        /// </summary>
        public uint RandomAddress { get; set; } = 0xFFFFFF;

        public byte Dtr0 { get; set; }
        public byte Dtr1 { get; set; }
        public byte Dtr2 { get; set; }

        /// <summary>
        /// Bit n set: member of group n.
        /// </summary>
        public ushort Groups { get; set; }

        public byte ActualLevel { get; set; } = 254;
        public byte MaxLevel { get; set; } = 254;
        public byte MinLevel { get; set; } = 1;
        public byte DeviceType { get; set; } = 6;
        public byte Version { get; set; } = 8;

        /// <summary>
        /// Banks by number: DTR2 in the high byte, DTR1 in the low byte. Bank 0 is read-only.
        /// </summary>
        public Dictionary<ushort, byte[]> MemoryBanks { get; } = new Dictionary<ushort, byte[]>();

        /// <summary>
        /// Locations (DTR0 values) that refuse a write in every bank: nothing is stored and no answer
        /// given, but DTR0 moves on.
        /// </summary>
        public HashSet<byte> ReadOnlyLocations { get; } = new HashSet<byte>();

        /// <summary>
        /// Takes one forward frame and returns the backward frame, if the gear answers.
        /// </summary>
        public byte? Receive(byte first, byte second, bool sentTwice)
        {
            var special = (first & 0x01) == 1 && first >= 0xA1 && first <= 0xCB;
            // Write enable ends on any command but the DTR and memory writes and the DTR queries,
            // whichever gear it addresses.
            if (special ? first != 0xA3 && first != 0xC3 && first != 0xC5 && first != 0xC7
                    : (first & 0x01) == 0 || second != 0x98 && second != 0x9C && second != 0x9D)
                _writeEnabled = false;
            if (special)
                return Special(first, second, sentTwice);
            if (!IsAddressed(first))
                return null;
            if ((first & 0x01) == 0)
            {
                if (second != MASK)
                    ActualLevel = second;
                return null;
            }
            if (second >= 0x20 && second <= 0x81 && !sentTwice)
                return null;
            return Command(second);
        }

        private bool IsAddressed(byte first)
        {
            if (first >= 0xFE)
                return true;
            if ((first & 0x80) != 0)
                return (first & 0xE0) == 0x80 && (Groups & (1 << ((first >> 1) & 0x0F))) != 0;
            return (first >> 1) == ShortAddress;
        }

        private byte? Command(byte opcode)
        {
            switch (opcode)
            {
                case 0x00: ActualLevel = 0; return null;
                case 0x05: ActualLevel = MaxLevel; return null;
                case 0x06: ActualLevel = MinLevel; return null;
                case 0x20: Groups = 0; ActualLevel = 254; RandomAddress = 0xFFFFFF; return null;
                case 0x80:
                    if (Dtr0 == MASK || (Dtr0 & 0x81) == 0x01)
                        ShortAddress = Dtr0 == MASK ? MASK : (byte)(Dtr0 >> 1);
                    return null;
                case 0x81: _writeEnabled = true; return null;
                case 0x91: return YES;
                case 0x96: return ShortAddress == MASK ? YES : (byte?)null;
                case 0x97: return Version;
                case 0x98: return Dtr0;
                case 0x99: return DeviceType;
                case 0x9C: return Dtr1;
                case 0x9D: return Dtr2;
                case 0xA0: return ActualLevel;
                case 0xA1: return MaxLevel;
                case 0xA2: return MinLevel;
                case 0xC0: return (byte)Groups;
                case 0xC1: return (byte)(Groups >> 8);
                case 0xC2: return (byte)(RandomAddress >> 16);
                case 0xC3: return (byte)(RandomAddress >> 8);
                case 0xC4: return (byte)RandomAddress;
                case 0xC5: return ReadMemoryLocation();
            }
            if (opcode >= 0x60 && opcode <= 0x6F)
                Groups |= (ushort)(1 << (opcode - 0x60));
            else if (opcode >= 0x70 && opcode <= 0x7F)
                Groups &= (ushort)~(1 << (opcode - 0x70));
            return null;
        }

        private byte? Special(byte opcode, byte data, bool sentTwice)
        {
            var selected = _initialising && RandomAddress == _searchAddress;
            switch (opcode)
            {
                case 0xA1: _initialising = false; _withdrawn = false; break;
                case 0xA3: Dtr0 = data; break;
                case 0xA5:
                    if (sentTwice && (data == 0x00 || (data == MASK && ShortAddress == MASK) || data == ((ShortAddress << 1) | 1)))
                    {
                        _initialising = true;
                        _withdrawn = false;
                    }
                    break;
                case 0xA7:
                    if (sentTwice && _initialising)
                        RandomAddress = (uint)Random.Next(0x1000000);
                    break;
                case 0xA9: return _initialising && !_withdrawn && RandomAddress <= _searchAddress ? YES : (byte?)null;
                case 0xAB: if (selected) _withdrawn = true; break;
                case 0xB1: _searchAddress = (_searchAddress & 0x00FFFF) | ((uint)data << 16); break;
                case 0xB3: _searchAddress = (_searchAddress & 0xFF00FF) | ((uint)data << 8); break;
                case 0xB5: _searchAddress = (_searchAddress & 0xFFFF00) | data; break;
                case 0xB7:
                    if (selected && (data == MASK || (data & 0x81) == 0x01))
                        ShortAddress = data == MASK ? MASK : (byte)(data >> 1);
                    break;
                case 0xB9: return _initialising && ShortAddress == data >> 1 ? YES : (byte?)null;
                case 0xC3: Dtr1 = data; break;
                case 0xC5: Dtr2 = data; break;
                case 0xC7: return WriteMemoryLocation(data);
            }
            return null;
        }

        private byte[] SelectedBank()
        {
            return MemoryBanks.TryGetValue((ushort)((Dtr2 << 8) | Dtr1), out var bank) ? bank : null;
        }

        /// <summary>
        /// Answers the byte at DTR0 of the bank in DTR2:DTR1 and moves DTR0 on.
        /// </summary>
        private byte? ReadMemoryLocation()
        {
            var bank = SelectedBank();
            if (bank == null || Dtr0 >= bank.Length)
                return null;
            var value = bank[Dtr0];
            if (Dtr0 < 0xFF)
                Dtr0++;
            return value;
        }

        /// <summary>
        /// After ENABLE WRITE MEMORY: stores the byte at DTR0, moves DTR0 on and answers the byte; a
        /// read-only location stores and answers nothing.
        /// </summary>
        private byte? WriteMemoryLocation(byte data)
        {
            var bank = SelectedBank();
            if (!_writeEnabled || bank == null || Dtr1 == 0 && Dtr2 == 0 || Dtr0 >= bank.Length)
                return null;
            var writable = !ReadOnlyLocations.Contains(Dtr0);
            if (writable)
                bank[Dtr0] = data;
            if (Dtr0 < 0xFF)
                Dtr0++;
            return writable ? data : (byte?)null;
        }
    }
}
