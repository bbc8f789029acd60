using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class OtpHelper
    {
        /// <summary>
        /// The way the entry's one-time password is given: its own mode, or for Inherit the mode
        /// of the nearest folder (then the root) that sets one; Default when none does. An entry
        /// already saved is placed by the folder it is saved in, a new one by its own.
        /// </summary>
        internal static OTPCombineMode GetInheritedOTPCombineMode(Connection connection, bool isNewEntry)
        {
            if (connection.OTP.CombineMode != OTPCombineMode.Inherit)
            {
                return connection.OTP.CombineMode;
            }

            var placed = isNewEntry ? connection : DataSourceService.DataSource?.Engine.FindConnection(connection.ID) ?? connection;
            return GroupConnectionTypeManager.GetInheritedGroups(placed, true)
                .Select(parent => parent.OTP.CombineMode)
                .FirstOrDefault(mode => mode != OTPCombineMode.Inherit);
        }
    }
}
