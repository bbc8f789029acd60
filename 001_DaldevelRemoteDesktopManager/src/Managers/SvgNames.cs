/*
 * Holds, as string constants, the names by which the program's vector images are requested, each
 * value repeating its member's identifier exactly. The class is split over partial parts, with the
 * type and Keeper names kept beside these. All parts share one set of member names, so a name may
 * be declared in only one part.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The names of the program's vector images; <see cref="ImageResources"/> finds an image by
    /// its name.
    /// </summary>
    public static partial class SvgNames
    {
        /// <summary>
        /// Members run in ordinal order, capitals before lower case, so a new name goes where a
        /// byte-by-byte sort puts it; the compiler does not enforce this.
        /// </summary>
        public const string Accept = "Accept";

        public const string Account = "Account";

        public const string Alarm = "Alarm";

        public const string ApiKey = "ApiKey";

        public const string AzureBlobStorage = "AzureBlobStorage";

        public const string Backup = "Backup";

        public const string Bank = "Bank";

        public const string BeyondTrustPasswordSafe = "BeyondTrustPasswordSafe";

        public const string Bitcoin = "Bitcoin";

        public const string BoxNet = "BoxNet";

        public const string Certificates = "Certificates";

        public const string CheckIn = "CheckIn";

        public const string CheckOut = "CheckOut";

        public const string ChromeRemoteDesktop = "ChromeRemoteDesktop";

        public const string CiscoAnyConnectVPN = "CiscoAnyConnectVPN";

        public const string Company = "Company";

        public const string Contact = "Contact";

        public const string ControlUp = "ControlUp";

        public const string CopyApiKey = "CopyApiKey";

        public const string CreditCard = "CreditCard";

        public const string CustomVPN = "CustomVPN";

        /// <summary>
        /// Customer follows CustomVPN because ordinal 'V' sorts before 'e'; the same rule places
        /// DPS before Delete and PSExec before Passport.
        /// </summary>
        public const string Customer = "Customer";

        public const string CyberArk = "CyberArk";

        public const string CyberArkJump = "CyberArkJump";

        public const string CyberArkPSM = "CyberArkPSM";

        public const string DPS = "DPS";

        public const string Delete = "Delete";

        public const string DeskRoll = "DeskRoll";

        public const string Door = "Door";

        public const string DriverLicense = "DriverLicense";

        public const string Edge = "Edge";

        public const string Email = "Email";

        public const string Error = "Error";

        public const string Expired = "Expired";

        public const string Expiring = "Expiring";

        public const string FileExplorer = "FileExplorer";

        public const string Firefox = "Firefox";

        public const string FortiClient = "FortiClient";

        public const string GoogleChrome = "GoogleChrome";

        public const string Home = "Home";

        public const string HomeManagement = "HomeManagement";

        public const string Html = "Html";

        public const string IE = "IE";

        public const string Membership = "Membership";

        public const string OnePassword = "OnePassword";

        public const string OpenVPN = "OpenVPN";

        public const string OpenWeb = "OpenWeb";

        public const string Opera = "Opera";

        public const string Other = "Other";

        public const string PSExec = "PSExec";

        public const string Passport = "Passport";

        public const string PortForward = "PortForward";

        /// <summary>
        /// Public const strings are copied into each compiled caller, so changing a value here
        /// takes effect elsewhere only once the calling code is rebuilt.
        /// </summary>
        public const string PowerShell = "PowerShell";

        public const string PowerShellRemote = "PowerShellRemote";

        public const string PrivilegedAccount = "PrivilegedAccount";

        public const string RDM = "RDM";

        public const string Root = "Root";

        public const string SSHCommandLine = "SSHCommandLine";

        public const string Safari = "Safari";

        public const string SafeDeposit = "SafeDeposit";

        public const string SecureNote = "SecureNote";

        public const string Skype = "Skype";

        public const string SocialNumber = "SocialNumber";

        public const string Software = "Software";

        public const string SonicWallNetExtender = "SonicWallNetExtender";

        public const string SophosVPN = "SophosVPN";

        public const string Spreadsheet = "Spreadsheet";

        public const string Telephone = "Telephone";

        public const string Template = "Template";

        public const string TemporaryAccess = "TemporaryAccess";

        public const string Text = "Text";

        public const string Todo = "Todo";

        public const string VBScript = "VBScript";

        /// <summary>
        /// Two constants with the same text would compile and simply name the same image; only
        /// identical member names are rejected.
        /// </summary>
        public const string Vault = "Vault";

        public const string Video = "Video";

        public const string Viscosity = "Viscosity";

        public const string WMI = "WMI";

        public const string Wasp = "Wasp";

        public const string Web = "Web";

        /// <summary>
        /// Wifi closes the list; a new name that sorts after it goes below, keeping the order the
        /// other parts of the class also follow.
        /// </summary>
        public const string Wifi = "Wifi";
    }
}
