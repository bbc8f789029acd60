using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An action a type offers on its entries, e.g. copying a card number. Both functions get the
    /// action itself as sender.
    /// </summary>
    public class ConnectionCustomAction
    {
        private readonly Func<object, Connection, bool> execute;
        private readonly Func<object, Connection, bool> isEnabled;

        public ConnectionCustomAction(string text, string svgName, Func<object, Connection, bool> execute, Func<object, Connection, bool> isEnabled)
        {
            this.Text = text;
            this.SvgName = svgName;
            this.execute = execute;
            this.isEnabled = isEnabled;
        }

        public string SvgName { get; }

        public string Text { get; }

        public bool Execute(Connection connection) => this.execute(this, connection);

        public bool IsEnabled(Connection connection) => this.isEnabled == null || this.isEnabled(this, connection);
    }
}
