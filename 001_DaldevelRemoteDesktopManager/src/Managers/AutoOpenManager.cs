/*
 * Keeps the request's fields as static properties that any code in the assembly can set and read.
 * Nothing here parses, checks or clears them, so a value stays until it is overwritten. The string
 * fields and Password start as null.
 */
using System;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What the program is asked to open when it starts or is called through a link: the fields
    /// of an rdm:// link. <see cref="Guid.Empty"/> means no entry.
    /// </summary>
    static class AutoOpenManager
    {
        internal static ProtocolHandlerAction Action { get; set; }

        /// <summary>
        /// Starts as an empty array, not null, so callers can loop over it without checking for
        /// null.
        /// </summary>
        internal static Guid[] ConnectionIDs { get; set; } = Array.Empty<Guid>();

        internal static string CredentialID { get; set; }

        internal static string CustomField1 { get; set; }

        internal static string CustomField2 { get; set; }

        internal static string CustomField3 { get; set; }

        internal static string CustomField4 { get; set; }

        internal static string CustomField5 { get; set; }

        /// <summary>
        /// Stays at Guid.Empty until something sets it.
        /// </summary>
        internal static Guid DataSourceID { get; set; }

        internal static string Department { get; set; }

        internal static string Domain { get; set; }

        internal static string DynamicCredentialID { get; set; }

        internal static string Filter { get; set; }

        internal static string HostName { get; set; }

        internal static SecureString Password { get; set; }

        /// <summary>
        /// The port is kept as text, and nothing here checks that it is a number.
        /// </summary>
        internal static string PortText { get; set; }

        internal static string RDGateway { get; set; }

        internal static string Repository { get; set; }

        internal static string TabPageText { get; set; }

        internal static string TabTitle { get; set; }

        internal static string TemplateID { get; set; }

        internal static string UserName { get; set; }
    }
}
