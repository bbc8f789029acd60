/*
 * Adapts a Keeper PasswordRecord to IKeeperRecord. String properties fall back to empty when the
 * record or the value is null. OTP data is read from the first extra field of type totp, and a
 * private key is read from the custom field named by the connection. OTPInfo and GetPrivateKey
 * catch any exception and return a default OTPInfo or null instead.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using KeeperSecurity.Vault;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class KeeperPasswordRecord : IKeeperRecord
    {
        private readonly PasswordRecord _record;

        public KeeperPasswordRecord(PasswordRecord record)
        {
            _record = record;
        }

        #region Properties

        public bool ContainsOTP
        {
            get
            {
                // The field type is matched case-insensitively, so "TOTP" counts too; a null
                // record or an empty list gives false.
                if (_record?.ExtraFields != null && _record.ExtraFields.Count > 0)
                {
                    return _record.ExtraFields.Any(x => string.Equals(x.FieldType, "totp", StringComparison.InvariantCultureIgnoreCase));
                }

                return false;
            }
        }

        public FolderNode Folder { get; set; }

        public string Login => _record?.Login ?? string.Empty;

        public OTPInfo OTPInfo
        {
            get
            {
                try
                {
                    // ContainsOTP already returns false for a null record, so a null record always
                    // takes this default path.
                    if (!ContainsOTP || _record == null)
                    {
                        return OtpHelper.GetDefaultOTPInfo();
                    }

                    var extraField = _record.ExtraFields.FirstOrDefault(x => string.Equals(x.FieldType, "totp", StringComparison.InvariantCultureIgnoreCase));

                    // The OTP string must sit under the "data" key of the field's Custom map;
                    // otherwise the default OTP info is returned.
                    if (extraField?.Custom == null || !extraField.Custom.ContainsKey("data"))
                    {
                        return OtpHelper.GetDefaultOTPInfo();
                    }

                    return OtpHelper.ParseOTPString(extraField.Custom["data"].ToString());
                }
                catch (Exception)
                {
                    return OtpHelper.GetDefaultOTPInfo();
                }
            }
        }

        public string Password => _record?.Password ?? string.Empty;

        public string Title => _record?.Title ?? string.Empty;

        public string Uid => _record?.Uid ?? string.Empty;

        #endregion

        #region Methods

        public DataPrivateKey GetPrivateKey(CredentialsConnection credentialsConnection)
        {
            try
            {
                // Null when there are no custom fields or none has the
                // KeeperPrivateKeyCustomFieldName name, compared case-insensitively; with
                // duplicate names, the first match is used below.
                if (_record?.Custom == null || _record.Custom.Count <= 0 || _record.Custom.All(x => !string.Equals(x.Name, credentialsConnection.KeeperPrivateKeyCustomFieldName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return null;
                }

                var privateKey = _record.Custom.FirstOrDefault(x => string.Equals(x.Name, credentialsConnection.KeeperPrivateKeyCustomFieldName, StringComparison.InvariantCultureIgnoreCase));

                if (privateKey?.Value == null)
                {
                    return null;
                }

                // The value is passed on as it is and labelled Base64 private key data; its
                // content is not checked here.
                return new DataPrivateKey()
                {
                    PrivateKeyData = privateKey.Value,
                    PrivateKeyType = PrivateKeyType.PrivateKeyBase64
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
