// Stand-in for the vendor DALI SDK (IOLab.DaliBuster2): DALI interfaces on a simulated bus. A test
// or run plugs interfaces in (Plug) with the bus they drive; nothing else is found.
using System;
using System.Collections.Generic;
using System.Linq;
using IOLab.Dali;
using IOLab.Dali.BaseTypes;
using IOLab.DaliBuster2Driver;
using IOLab.Generic;

namespace IOLab.DaliBuster2
{
    public class DaliBuster
    {
        private static readonly List<DaliBuster> Plugged = new List<DaliBuster>();

        public DaliBuster(string kind, string port, DaliBus bus)
        {
            Kind = kind;
            Port = port;
            Bus = bus;
        }

        /// <summary>
        /// The interfaces plugged in now.
        /// </summary>
        public static IReadOnlyList<DaliBuster> Connected
        {
            get { lock (Plugged) return Plugged.ToList(); }
        }

        /// <summary>
        /// Interface type, e.g. "DALI USB" or "RS232".
        /// </summary>
        public string Kind { get; }

        /// <summary>
        /// Serial number or port name, unique per interface.
        /// </summary>
        public string Port { get; }

        public DaliBus Bus { get; }

        public string Application { get; set; } = "DALI interface";
        public string Version { get; set; } = "1.0";
        public byte HardwareVersion { get; set; } = 1;
        public bool IsOpen { get; private set; }
        public bool GlitchFilter { get; set; }

        public bool BusPower
        {
            get { return Bus.Powered; }
            set { Bus.Powered = value; }
        }

        /// <summary>
        /// Every frame the interface sends or receives, while someone listens.
        /// </summary>
        public event EventHandler<DaliFrameEventArgs> FrameMonitored;

        public static DaliBuster Plug(string kind, string port, DaliBus bus)
        {
            var daliInterface = new DaliBuster(kind, port, bus);
            lock (Plugged) Plugged.Add(daliInterface);
            return daliInterface;
        }

        public static void Unplug(DaliBuster daliInterface)
        {
            lock (Plugged) Plugged.Remove(daliInterface);
            daliInterface.Close();
        }

        public static void UnplugAll()
        {
            foreach (var daliInterface in Connected)
                Unplug(daliInterface);
        }

        public bool Open()
        {
            IsOpen = Connected.Contains(this);
            return IsOpen;
        }

        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Sends one command. A query gives the answer in answer; no answer is NoDataAvail, several
        /// different answers a Collision. A closed interface or an unpowered bus sends nothing.
        /// </summary>
        public DaliResults Send(byte address, IDaliObject cmd, byte data, out byte answer)
        {
            answer = 0;
            if (!IsOpen || !Bus.Powered)
                return DaliResults.NoAnswer;
            var command = cmd as DaliObject ?? new DaliObject(cmd.CommandId);
            // SET SHORT ADDRESS given a short address in its data byte stores it in DTR0 first.
            if (command.CommandId == 0x80 && data != 0)
                Transmit(new Dali_DTR0(), 0xA3, data);
            byte first = command.IsSpecial ? command.SpecialOpcode : AddressByte(address, command.IsDirectArcPower);
            byte second = command.IsSpecial || command.IsDirectArcPower ? data : (byte)command.CommandId;
            var answers = Transmit(command, first, second);
            if (!command.Query)
                return DaliResults.OK;
            if (answers.Count == 0)
                return DaliResults.NoDataAvail;
            if (answers.Distinct().Count() > 1)
                return DaliResults.Collision;
            answer = answers[0];
            return DaliResults.OK;
        }

        private List<byte> Transmit(DaliObject command, byte first, byte second)
        {
            Monitor(command, new[] { first, second }, false);
            var answers = Bus.Transmit(first, second, command.SendTwice);
            if (answers.Count > 0)
                Monitor(command, answers.Distinct().Count() > 1 ? new byte[0] : new[] { answers[0] }, true);
            return answers;
        }

        private void Monitor(DaliObject command, byte[] frame, bool isAnswer)
        {
            FrameMonitored?.Invoke(this, new DaliFrameEventArgs(frame, isAnswer, command.CommandId, command.Name));
        }

        /// <summary>
        /// 0-63 short address, 64-79 group 0-15, anything else broadcast; the last bit tells a
        /// command from a direct arc power level.
        /// </summary>
        private static byte AddressByte(byte address, bool directArcPower)
        {
            byte selector = directArcPower ? (byte)0 : (byte)1;
            if (address < 64)
                return (byte)((address << 1) | selector);
            if (address < 80)
                return (byte)(0x80 | ((address - 64) << 1) | selector);
            return (byte)(0xFE | selector);
        }
    }
}

namespace IOLab.Generic
{
    public class DaliFrameEventArgs : EventArgs
    {
        public DaliFrameEventArgs(byte[] frame, bool isAnswer, int commandId, string commandName)
        {
            Frame = frame;
            IsAnswer = isAnswer;
            CommandId = commandId;
            CommandName = commandName;
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Empty for a backward frame broken by a collision.
        /// </summary>
        public byte[] Frame { get; }

        public bool IsAnswer { get; }
        public int CommandId { get; }
        public string CommandName { get; }
        public DateTime TimeStamp { get; }
    }
}
