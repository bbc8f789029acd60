using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Gives UTF-8 for the names servers write without the hyphen ("utf8"), which the framework
    /// does not know, so such answers can be read.
    /// </summary>
    public class CustomUtf8EncodingProvider : EncodingProvider
    {
        public override Encoding GetEncoding(int codepage) => null;

        public override Encoding GetEncoding(string name)
            => string.Equals(name, "utf8", StringComparison.OrdinalIgnoreCase) ? Encoding.UTF8 : null;
    }
}
