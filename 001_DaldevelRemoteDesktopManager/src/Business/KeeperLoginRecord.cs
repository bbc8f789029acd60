/*
 * Wraps a typed vault record whose login and password are read from the fields named "login" and
 * "password"; either one is null when its field is absent.
 */
using System.Linq;
using KeeperSecurity.Vault;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class KeeperLoginRecord : KeeperTypedRecord
    {
        public KeeperLoginRecord(TypedRecord record)
        {
            _record = record;
        }

        #region Properties

        public override string Login => _record.Fields.FirstOrDefault(x => x.FieldName == "login")?.Value;

        public override string Password => _record.Fields.FirstOrDefault(x => x.FieldName == "password")?.Value;

        #endregion
    }
}
