/*
 * Binds an XML file data source to its panel. The constructor fills the file field from the
 * source. Save writes the trimmed field back after the base class saves, and ValidateDataSource
 * requires a non-blank file name once the base checks pass. The browse button opens a save-mode
 * chooser filtered to .xml files and copies the chosen path into the field.
 */
namespace Client.Views.DataSources
{
    using System;
    using System.IO;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The panel of an XML file data source: its name and its file.
    /// </summary>
    public class XmlConnectionView : NamedDataSourceView
    {
        [UI]
        private readonly Entry txtFileName = null;

        public XmlConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
            this.txtFileName.Text = this.XmlDataSource.FileName ?? string.Empty;
        }

        private XmlConnectionDataSource XmlDataSource => (XmlConnectionDataSource)this.ConnectionDataSource;

        private string FileName => this.txtFileName.Text.Trim();

        public override void Save()
        {
            base.Save();
            // The trimmed text is stored, so surrounding spaces are dropped.
            this.XmlDataSource.FileName = this.FileName;
        }

        public override bool ValidateDataSource()
        {
            return base.ValidateDataSource() && this.Require(this.FileName, MsgResources.TheFileNameIsRequired);
        }

        private void OnBrowse(object sender, EventArgs args)
        {
            var chooser = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.Save, UIResources.lblCancel, ResponseType.Cancel, UIResources.lblOpen, ResponseType.Accept);
            var filter = new FileFilter { Name = "XML (*.xml)" };
            filter.AddPattern("*.xml");
            chooser.AddFilter(filter);
            // The raw trimmed text is checked with no expansion, so a relative name is looked up
            // against the process's current directory.
            if (File.Exists(this.FileName))
            {
                chooser.SetFilename(this.FileName);
            }
            else
            {
                // With no existing file, the chooser starts in the user's home folder and suggests
                // no name.
                chooser.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            }

            if (chooser.Run() == (int)ResponseType.Accept)
            {
                this.txtFileName.Text = chooser.Filename;
            }

            chooser.Dispose();
        }
    }
}
