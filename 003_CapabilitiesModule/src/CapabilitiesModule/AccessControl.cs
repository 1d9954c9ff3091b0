using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace CapabilitiesModule
{
    /// <summary>
    /// Keeps the access levels of the device worked on and opens one of them on a node: the level
    /// id followed by its password is written to the device, and <see cref="AccessLevelSet"/>
    /// tells whether the device took it. An unknown level is not written and is reported as not
    /// taken. The level of the logged-in user is the one opened last, else the default level, the
    /// first one kept.
    /// </summary>
    public static class AccessControl
    {
        /// <summary>
        /// Where a device takes the access level to open.
        /// </summary>
        private const ushort ACCESS_LEVEL_DATA_CONTAINER = 0x9001;
        private const byte ACCESS_LEVEL_ADDRESS = 0;

        /// <summary>
        /// The level id that closes the open access level.
        /// </summary>
        private const byte NO_ACCESS_LEVEL = 0;

        private static AccessLevel _openedLevel;

        public static event EventHandler<AccessLevelSetEventArgs> AccessLevelSet;

        public static Dictionary<int, AccessLevel> Levels { get; set; } = new Dictionary<int, AccessLevel>();

        public static Dictionary<string, AccessLevel> LevelsByName { get; set; } = new Dictionary<string, AccessLevel>();

        public static AccessLevelPasswordInfo AccessLevelPasswordPairForLoggedInUser
        {
            get
            {
                var level = _openedLevel ?? Levels.Values.FirstOrDefault();
                return level == null ? null : new AccessLevelPasswordInfo(level.Id, level.Password);
            }
        }

        public static void AddLevel(AccessLevel level)
        {
            Levels[level.Id] = level;
            if (level.Name != null)
            {
                LevelsByName[level.Name] = level;
            }
        }

        public static void ClearAccessLevels()
        {
            Levels.Clear();
            LevelsByName.Clear();
            _openedLevel = null;
        }

        public static void SetDefaultAccessLevel(NetworkNode node)
        {
            Open(Levels.Values.FirstOrDefault(), node);
        }

        public static void SetAccessLevel(int id, NetworkNode node)
        {
            Open(Levels.TryGetValue(id, out var level) ? level : null, node);
        }

        public static void SetAccessLevel(string name, NetworkNode node)
        {
            Open(name != null && LevelsByName.TryGetValue(name, out var level) ? level : null, node);
        }

        public static void SetAccessLevel(AccessLevelPasswordInfo accessLevelPasswordInfo, NetworkNode node)
        {
            Open(accessLevelPasswordInfo == null
                ? null
                : new AccessLevel(accessLevelPasswordInfo.AccessLevelId, accessLevelPasswordInfo.Password), node);
        }

        public static void SetCustomAccessLevel(AccessLevel level, NetworkNode node)
        {
            Open(level, node);
        }

        public static void ResetAccessLevel(NetworkNode node)
        {
            Write(node, new[] { NO_ACCESS_LEVEL }, null);
        }

        private static void Open(AccessLevel level, NetworkNode node)
        {
            if (level == null)
            {
                OnAccessLevelSet(new AccessLevelSetEventArgs(null, false));
                return;
            }

            var data = new List<byte> { level.Id };
            if (level.Password != null)
            {
                data.AddRange(level.Password.GetBytes());
            }
            Write(node, data.ToArray(), level);
        }

        private static void Write(NetworkNode node, byte[] data, AccessLevel level)
        {
            CommunicationManager.Instance.DataContainerWrite(node, ACCESS_LEVEL_DATA_CONTAINER, ACCESS_LEVEL_ADDRESS, data,
                message =>
                {
                    bool taken = message.Result == Result.Success;
                    if (taken && level != null)
                    {
                        _openedLevel = level;
                    }
                    OnAccessLevelSet(new AccessLevelSetEventArgs(level, taken));
                }, null);
        }

        private static void OnAccessLevelSet(AccessLevelSetEventArgs e)
        {
            AccessLevelSet?.Invoke(null, e);
        }
    }
}
