using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What a server tells about itself: what it supports and its limits.
    /// </summary>
    public class WebServerInfo
    {
        /// <summary>
        /// The Azure application the server signs its users in with.
        /// </summary>
        public string AzureClientID { get; set; }

        public string AzureTenantID { get; set; }

        public bool BackupEnabled { get; set; }

        public bool DaldevelGatewayEnabled { get; set; }

        /// <summary>
        /// The error that kept the information from being read, when <see cref="Failed"/>.
        /// </summary>
        public Exception Exception { get; set; }

        public bool Failed { get; set; }

        public bool IsLimitedMode { get; set; }

        public int MaxUploadSizeByte { get; set; }

        public bool SupportsChildGroupRename { get; set; }

        public bool SupportsOAuthAuthentication { get; set; }

        public bool SupportsRecordingServer { get; set; }

        public bool SupportsRemoteTRPRecording { get; set; }

        public bool SupportsSeparateDataSourceSettingsSavingAPIs { get; set; }

        public bool SupportsServerDiagnostics { get; set; }

        public bool WindowsAuthenticationEnabled { get; set; }
    }
}
