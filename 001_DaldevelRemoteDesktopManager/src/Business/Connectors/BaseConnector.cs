using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Opens an entry of one type, in a tab of the program (embedded) or in its own program.
    /// </summary>
    public abstract class BaseConnector
    {
        protected BaseConnector(BaseConnectionTypeDescriptor descriptor, bool embedded, object parameter)
        {
            this.Descriptor = descriptor;
            this.Embedded = embedded;
            this.Parameter = parameter;
        }

        public BaseConnectionTypeDescriptor Descriptor { get; }

        public bool Embedded { get; }

        public object Parameter { get; }

        /// <summary>
        /// Opens the entry; null when it could not be opened.
        /// </summary>
        public abstract ConnectionResult Connect(Connection connection);
    }
}
