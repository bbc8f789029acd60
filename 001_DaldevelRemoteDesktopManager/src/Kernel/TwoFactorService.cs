using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The kinds of second factor the program offers, and the checks of a user's second factor.
    /// </summary>
    public class TwoFactorService
    {
        private static readonly Lazy<BaseTwoFactorDescriptor[]> AllDescriptors = new Lazy<BaseTwoFactorDescriptor[]>(DescriptorCatalog.CreateAll<BaseTwoFactorDescriptor>);

        public static BaseTwoFactorDescriptor[] Descriptors => AllDescriptors.Value;

        public static BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.AuthenticationType == authenticationType);

        /// <summary>
        /// The program checks the second factor of a data source itself; a kind that cannot do so
        /// fails.
        /// </summary>
        public static bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            var descriptor = info == null ? null : Find(info.AuthenticationType);
            return descriptor != null && descriptor.SupportDataSourceMode && descriptor.ValidateDataSourceMode(info, dataSource);
        }

        /// <summary>
        /// The code the user gave must be the current code of the shared key.
        /// </summary>
        public static bool ValidateServerMode(TwoFactorInfo info)
            => info != null && Find(info.AuthenticationType) != null && !string.IsNullOrEmpty(info.Key)
               && Managers.GoogleAuthenticatorManager.ValidatePassword(info.Key, info.ValidationCode);
    }
}
