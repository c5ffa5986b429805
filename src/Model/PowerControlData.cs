/*
 * Carries a power command that selects either shutdown or reboot.
 */
namespace FTPContentDistributor.Model
{
    public class PowerControlData
    {
        public enum Types
        {
            Shutdown = 0,
            Reboot = 1,
        }

        public Types Type;
    }
}
