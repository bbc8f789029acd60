/*
 * Base for Keeper typed records: subclasses set the protected _record and override Login and
 * Password, which return empty strings here. OTP data comes from the first field named
 * oneTimeCode, and a private key comes from the custom field named by the connection. Both lookups
 * turn any exception into a default OTPInfo or null. Title and Uid fall back to empty when the
 * record is null.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using KeeperSecurity.Vault;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract class KeeperTypedRecord : IKeeperRecord
    {
        /// <summary>
        /// Set by subclass constructors; while it is null, every getter treats the record as
        /// missing.
        /// </summary>
        protected TypedRecord _record;

        #region Properties

        public bool ContainsOTP
        {
            get
            {
                if (_record?.Fields != null && _record.Fields.Count > 0)
                {
                    // Matched by FieldName, case-insensitively; a typed record with no fields
                    // reports no OTP.
                    return _record.Fields.Any(x => string.Equals(x.FieldName, "oneTimeCode", StringComparison.InvariantCultureIgnoreCase));
                }

                return false;
            }
        }

        public FolderNode Folder { get; set; }

        public virtual string Login => string.Empty;

        public OTPInfo OTPInfo
        {
            get
            {
                try
                {
                    if (!ContainsOTP || _record == null)
                    {
                        return OtpHelper.GetDefaultOTPInfo();
                    }

                    var typedField = _record.Fields.FirstOrDefault(x => string.Equals(x.FieldName, "oneTimeCode", StringComparison.InvariantCultureIgnoreCase));

                    if (typedField == null || typedField.Value == null)
                    {
                        return OtpHelper.GetDefaultOTPInfo();
                    }

                    // The field's Value is parsed directly, whereas KeeperPasswordRecord reads a
                    // "data" key from the field's Custom map.
                    return OtpHelper.ParseOTPString(typedField.Value);
                }
                catch (Exception)
                {
                    return OtpHelper.GetDefaultOTPInfo();
                }
            }
        }

        public virtual string Password => string.Empty;

        public string Title => _record?.Title ?? string.Empty;

        public string Uid => _record?.Uid ?? string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// The custom field is found by its Name; null when there is none or it has no value.
        /// </summary>
        public DataPrivateKey GetPrivateKey(CredentialsConnection credentialsConnection)
        {
            try
            {
                // The name comparison ignores case. A null credentialsConnection throws inside the
                // try, so the method then returns null.
                if (_record?.Custom == null || _record.Custom.Count <= 0 || _record.Custom.All(x => !string.Equals(x.Name, credentialsConnection.KeeperPrivateKeyCustomFieldName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return null;
                }

                var privateKey = _record.Custom.FirstOrDefault(x => string.Equals(x.Name, credentialsConnection.KeeperPrivateKeyCustomFieldName, StringComparison.InvariantCultureIgnoreCase));

                if (privateKey == null || privateKey.Value == null)
                {
                    return null;
                }

                // The value is labelled Base64 key data without checking its content.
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
