/*
 * The members have no explicit values, so each one's number is its position from zero. VAULT is 0
 * and ADVANCED is 21. Inserting or reordering a member changes the number of every member after
 * it.
 */
namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The pages of the data source settings window.
    /// </summary>
    public enum DataSourceSettingsSections
    {
        VAULT,
        PRIVATE_VAULT,
        SECURITY,
        VAULT_SETTINGS,
        SYSTEM_MESSAGE,
        TAGS,
        USER_TEMPLATE,
        CUSTOM_USER,
        PASSWORD_POLICY,
        PASSWORD_TEMPLATES,
        FORBIDDEN_PASSWORDS,
        PASSWORD_VALIDATION,
        APPLICATIONS,
        OFFLINE,
        CUSTOM_VARIABLES,
        PATHS,
        SERIAL_NUMBER,
        TYPE_SETTINGS,
        TYPE_AVAILABILITY,
        VERSION_MANAGEMENT,
        SESSION_RECORDING,
        ADVANCED,
    }
}
