using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The online account of the user with the maker's service. That service cannot be reached
    /// from this program, so no account is ever signed in; the errors of saves are shown here.
    /// </summary>
    public static partial class RDMOService
    {
        public static bool DisableGoOfflineFromLucidLogin { get; set; }

        public static bool IsLogged { get; private set; }

        public static string LoggedUserName { get; private set; }

        public static IRDMOClient WebProxy { get; private set; }

        /// <summary>
        /// Signing in needs the online service, which is out of reach: it is logged and refused.
        /// </summary>
        public static bool Login(bool forcePromptLucid, bool isFirstLogin)
        {
            LogManager.LogError("The online account service cannot be reached from this program.");
            return false;
        }

        public static void Logout(bool reset)
        {
            IsLogged = false;
            LoggedUserName = null;
            WebProxy = null;
        }

        /// <summary>
        /// Shows the user the messages the account service sent with a sign-in.
        /// </summary>
        public static void ProcessMessages(RDMOLoginEntity rdmoLoginInfo)
        {
            foreach (var message in rdmoLoginInfo?.Messages ?? Array.Empty<string>())
            {
                UIManager.ShowMessage(message);
            }
        }

        /// <summary>
        /// Messages go to the account service; without it they are only logged.
        /// </summary>
        public static bool SendSchemaMessage(string xml, string body)
        {
            LogManager.LogDebug("Message for the online account service not sent: " + xml);
            return false;
        }

        /// <summary>
        /// Tells the user why a save was refused.
        /// </summary>
        public static void ShowSaveResultError(SaveResult result, string details)
        {
            var message = result == SaveResult.AccessDenied ? MsgResources.AccessDenied : MsgResources.UnknownError;
            UIManager.ShowErrorMessage(string.IsNullOrEmpty(details) ? message : message + Environment.NewLine + details);
        }

        public static RDMOSubscriptionType ToRDMOSubscriptionType(SubscriptionProductType subscriptionType)
            => Enum.TryParse<RDMOSubscriptionType>(subscriptionType.ToString(), out var type) ? type : RDMOSubscriptionType.None;
    }
}
