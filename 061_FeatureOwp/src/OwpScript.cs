using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureOwp
{
    /// <summary>
    /// Base for OWP scripts: each public call clears its result table, then queues the device work;
    /// handlers refill the table before the UI reads it.
    /// </summary>
    public abstract class OwpScript : FeatureScript
    {
        // ------------------------------------------------------------------------------------------------------------
        // <methods name="Base">

        protected OwpScript(ICommunicationManager commManager) : base(commManager)
        {
            // Every version needs the password table; subclasses add their own tables in their
            // constructors.
            FeatureData.Add(FeatureSet.Owp.Password, new DataTable(FeatureSet.Owp.Password)
            {
                Columns =
                {
                    { FeatureSet.Owp.Password, typeof(string) }
                }
            });
        }

        /* Note that a lot of these functions will put data in the tables!
         * Only after these functions completed the UI will be updated.
         * Another function reads what is in the table now!
         * Equal behaviour for all Owp functions */

        /// <summary>
        /// Read OWP password
        /// </summary>
        public void ReadPassword(NetworkNode node)
        {
            // Cleared before queuing so the UI never shows a stale password while the read is
            // pending.
            FeatureData[FeatureSet.Owp.Password].Clear();
            QueueAction(() => ReadPasswordData(node), FeatureSet.Owp.Password, ReadWriteStatus.Read, node);
            //handled in scripts
        }

        /// <summary>
        /// Write the OWP password
        /// </summary>
        public void WritePassword(byte[] password, NetworkNode node, bool allowEnabledWrite)
        {
            FeatureData[FeatureSet.Owp.Password].Clear();
            QueueAction(() => WritePasswordData(password, node, allowEnabledWrite), FeatureSet.Owp.Password, ReadWriteStatus.Write, node);
            //handled in scripts
        }

        /// <summary>
        /// The table column is typed string, so the uint is stored in its string form.
        /// </summary>
        protected void StorePasswordData(uint password)
        {
            FeatureData[FeatureSet.Owp.Password].Rows.Add(password);
        }

        protected void WritePasswordValues(byte[] password, NetworkNode node, ushort pwdMemorybank, byte pwdAddress)
        {
            // Only 4-byte passwords are accepted; any other length, including empty, throws before
            // the bank is touched.
            switch (password.Length)
            {
                case 4:
                    // A password made of four copies of this resource value is rejected.
                    int reservedValue = ResourceLookup.GetInt(7);
                    if (password[0] == reservedValue && password[1] == reservedValue && password[2] == reservedValue && password[3] == reservedValue)
                        throw new ArgumentException(Strings.LocalizedText4);

                    // All-zero is rejected because writing zeros is how disabling protection
                    // clears the password.
                    if (password[0] == 0 && password[1] == 0 && password[2] == 0 && password[3] == 0)
                        throw new ArgumentException(Strings.LocalizedText3);

                    /* Open the password MemoryBank */
                    UnlockMemoryBank(pwdMemorybank, node);
                    /* Write the Password */
                    WriteMemoryBank(pwdMemorybank, pwdAddress, password, node);
                    /* Close the password MemoryBank */
                    LockMemoryBank(pwdMemorybank, node);
                    // Validation runs before unlocking, so a rejected password leaves the bank
                    // locked and untouched.
                    break;

                default:
                    throw new ArgumentException(Strings.LocalizedText7);
            }
        }

        protected abstract void ReadPasswordData(NetworkNode node);

        protected abstract void WritePasswordData(byte[] password, NetworkNode node, bool allowEnabledWrite);

        protected abstract void HandlePasswordData(CommunicationMessage message);

        // </methods>
        // ------------------------------------------------------------------------------------------------------------
    }
}
