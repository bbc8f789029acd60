using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public partial class DocumentTypeService
    {
        /// <summary>
        /// The file extensions (without "*.") the document type of the entry takes, from the
        /// patterns of its file-dialog filters; empty for an unknown type.
        /// </summary>
        public static string[] GetFilter(Connection connection)
        {
            var descriptor = Find(connection.Document.DocumentType, connection.Document.ConnectionSubType);
            if (descriptor == null)
            {
                return new string[0];
            }

            return descriptor.Filter
                .Select(filter => filter.Substring(filter.IndexOf('|') + 1))
                .SelectMany(patterns => patterns.Split(';', StringSplitOptions.RemoveEmptyEntries))
                .Select(pattern => pattern.Trim().StartsWith("*.") ? pattern.Trim().Substring(2) : pattern.Trim())
                .Distinct()
                .ToArray();
        }
    }
}
