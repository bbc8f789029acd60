/*
 * Static facade over RDMOService for the online account session: login state, the logged user's
 * name, the web client, login and logout, login messages, schema messages and save-error
 * reporting. Each member reads or forwards straight to the service, so session state is held
 * there.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class RDMOManager
    {
        internal static bool DisableGoOfflineFromLucidLogin => RDMOService.DisableGoOfflineFromLucidLogin;

        internal static bool IsLogged => RDMOService.IsLogged;

        internal static string LoggedUserName => RDMOService.LoggedUserName;

        internal static IRDMOClient WebProxy => RDMOService.WebProxy;

        internal static bool Login(bool forcePromptLucid, bool isFirstLogin)
            => RDMOService.Login(forcePromptLucid, isFirstLogin);

        internal static void Logout(bool reset)
            => RDMOService.Logout(reset);

        internal static void ProcessMessages(RDMOLoginEntity rdmoLoginInfo)
            => RDMOService.ProcessMessages(rdmoLoginInfo);

        /// <summary>
        /// body defaults to null and is forwarded as null; the bool comes back from the service.
        /// </summary>
        internal static bool SendSchemaMessage(string xml, string body = null)
            => RDMOService.SendSchemaMessage(xml, body);

        internal static void ShowSaveResultError(SaveResult result, string details)
            => RDMOService.ShowSaveResultError(result, details);

        internal static RDMOSubscriptionType ToRDMOSubscriptionType(SubscriptionProductType subscriptionType)
            => RDMOService.ToRDMOSubscriptionType(subscriptionType);
    }
}
