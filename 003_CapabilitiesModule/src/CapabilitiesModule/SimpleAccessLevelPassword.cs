using System.Text;
using DeviceLayerInterface;

namespace CapabilitiesModule
{
    /// <summary>
    /// A password given as a pass phrase; the device takes its characters.
    /// </summary>
    public class SimpleAccessLevelPassword : AccessLevelPassword
    {
        private readonly string _passphrase;

        public SimpleAccessLevelPassword(string passphrase)
        {
            _passphrase = passphrase ?? string.Empty;
        }

        public override byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(_passphrase);
        }
    }
}
