/*
 * Builds modal GTK prompts for data sources, each inside ThreadManager.InvokeAndReturn, so
 * whatever the lambda returns becomes the caller's answer. Every dialog follows the same order:
 * build the widgets, ShowAll, block in Run, read the widgets, then Dispose or Destroy, so values
 * are taken while the widgets still exist. Cancelling gives null for the string and object
 * prompts, false for the editor and Cancel for the question. The password generator draws its
 * characters through GeneratePassword, which pools the ticked character-set constants and picks
 * from them with a cryptographic random source.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts of the data sources: their passwords, the password generator, variables and
    /// three-way questions.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// The sets are offered as upper case, lower case, digits and symbols; GeneratePassword
        /// joins the ticked ones, so each set's share of the pool follows its length, 26, 26 and 10
        /// for the first three.
        /// </summary>
        private const string LowerCaseCharacters = "abcdefghijklmnopqrstuvwxyz";
        private const string UpperCaseCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string DigitCharacters = "0123456789";

        /// <summary>
        /// The signs a generated password may hold; quotes and semicolons are left out, as a
        /// master key may not hold them.
        /// </summary>
        private const string SymbolCharacters = "!#$%&()*+,-./:<=>?@[]^_{|}~";

        /// <summary>
        /// Asks for a password under the title and image. Returns the password typed, or null when
        /// the user cancels.
        /// </summary>
        public static string ShowLoginPassword(string title, Gdk.Pixbuf image, Window parent = null)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // With no parent given, the current modal window owns the dialog;
                // DestroyWithParent removes it if that window goes.
                var dialog = new Dialog(title, parent ?? UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
                // The image spans two rows in the first column, beside the label and the entry;
                // with no image that column stays empty.
                if (image != null)
                {
                    grid.Attach(new Image(image), 0, 0, 1, 2);
                }

                // Visibility false masks the typed text; ActivatesDefault lets Enter answer Ok,
                // the default response set above.
                var entry = new Entry { Visibility = false, ActivatesDefault = true, Hexpand = true };
                grid.Attach(new Label(UIResources.lblPassword) { Xalign = 0 }, 1, 0, 1, 1);
                grid.Attach(entry, 1, 1, 1, 1);
                dialog.ContentArea.PackStart(grid, true, true, 0);
                dialog.ShowAll();
                // The text is read before Dispose; an empty entry accepted with Ok gives an empty
                // string, not null.
                var result = (ResponseType)dialog.Run() == ResponseType.Ok ? entry.Text : null;
                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Makes random passwords of the length and kinds of characters the user picks. With
        /// <paramref name="returnPassword"/> the password shown is returned when the user accepts
        /// it; otherwise, or when the user cancels, null.
        /// </summary>
        public static string ShowPasswordGenerator(bool returnPassword, Window parent = null)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // The buttons depend on returnPassword: without it only Close is offered, so the
                // dialog just shows passwords and nothing is returned.
                var dialog = new Dialog(UIResources.lblPasswordGenerator, parent ?? UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent);
                if (returnPassword)
                {
                    dialog.AddButton(UIResources.butCancel, ResponseType.Cancel);
                    dialog.AddButton(UIResources.butOk, ResponseType.Ok);
                    dialog.DefaultResponse = ResponseType.Ok;
                }
                else
                {
                    dialog.AddButton(UIResources.butClose, ResponseType.Close);
                }

                var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
                // Length runs from 4 to 128 in steps of 1 and starts at 16; the minimum of 4
                // equals the number of sets, so a password can always hold one character of each
                // ticked set.
                var length = new SpinButton(4, 128, 1) { Value = 16 };
                var sets = new[]
                {
                    (Characters: UpperCaseCharacters, Check: new CheckButton(UIResources.lblUpperCaseLetters) { Active = true }),
                    (Characters: LowerCaseCharacters, Check: new CheckButton(UIResources.lblLowerCaseLetters) { Active = true }),
                    (Characters: DigitCharacters, Check: new CheckButton(UIResources.lblDigits) { Active = true }),
                    (Characters: SymbolCharacters, Check: new CheckButton(UIResources.lblSymbols) { Active = true }),
                };
                var password = new Entry { Hexpand = true, ActivatesDefault = true };
                var generate = new Button(UIResources.butGenerate);
                generate.Clicked += (sender, args) =>
                {
                    // Only ticked sets are passed, in array order; with none ticked the field is
                    // cleared instead of calling GeneratePassword with an empty pool.
                    var chosen = sets.Where(set => set.Check.Active).Select(set => set.Characters).ToArray();
                    password.Text = chosen.Length == 0 ? string.Empty : GeneratePassword(length.ValueAsInt, chosen);
                };

                grid.Attach(new Label(UIResources.lblLength) { Xalign = 0 }, 0, 0, 1, 1);
                grid.Attach(length, 1, 0, 1, 1);
                // The check boxes fill rows 1 to 4 of the second column under the length row,
                // which puts the password row at sets.Length + 1, row 5.
                for (var i = 0; i < sets.Length; i++)
                {
                    grid.Attach(sets[i].Check, 1, i + 1, 1, 1);
                }

                grid.Attach(new Label(UIResources.lblPassword) { Xalign = 0 }, 0, sets.Length + 1, 1, 1);
                grid.Attach(password, 1, sets.Length + 1, 1, 1);
                grid.Attach(generate, 2, sets.Length + 1, 1, 1);
                dialog.ContentArea.PackStart(grid, true, true, 0);
                // Clicking once before the dialog shows fills the field with a first password of
                // 16 characters drawn from all four sets.
                generate.Click();
                dialog.ShowAll();
                // Ok exists only when returnPassword is set, and the flag is checked as well; the
                // text is taken as it stands, so anything typed over the generated password is
                // what is returned.
                var result = (ResponseType)dialog.Run() == ResponseType.Ok && returnPassword ? password.Text : null;
                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Asks a question with three answers, labelled <paramref name="yes"/>, <paramref name="no"/>
        /// and <paramref name="cancel"/>; closing the dialog answers Cancel.
        /// </summary>
        public static DialogResult ShowYesNoCancelMessage(Daldevel.Drawing.Image image, string message, string yes, string no, string cancel)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // Created with no buttons and empty text; the message and the three
                // caller-labelled buttons are added next.
                var dialog = new MessageDialog(UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, MessageType.Question, ButtonsType.None, false, string.Empty);
                dialog.Text = message;
                if (image != null)
                {
#pragma warning disable CS0612 // Deprecated since GTK 3.12, the image is still shown beside the message.
                    dialog.Image = new Image(image.ToPixbuf());
                    dialog.Image.Show();
#pragma warning restore CS0612
                }

                // Each label is the caller's text but is tied to a fixed response, so the answer
                // does not depend on the wording.
                dialog.AddButton(cancel, ResponseType.Cancel);
                dialog.AddButton(no, ResponseType.No);
                dialog.AddButton(yes, ResponseType.Yes);
                var response = (ResponseType)dialog.Run();
                dialog.Dispose();
                // Yes and No pass through; every other response, such as closing the window,
                // becomes Cancel.
                return response == ResponseType.Yes ? DialogResult.Yes : response == ResponseType.No ? DialogResult.No : DialogResult.Cancel;
            });
        }

        /// <summary>
        /// Lets the user pick one of the variables the parameter asks for. Returns the variable
        /// as it is written in a field, or null when the user cancels.
        /// </summary>
        public static string SelectVariable(SelectVariableParameter parameter)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.lblVariables, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.SetDefaultSize(360, 400);
                var store = new ListStore(typeof(string));
                // The list offers whatever VariableManager returns for the parameter; no row is
                // preselected, so Ok with nothing chosen returns null.
                foreach (var variable in VariableManager.GetVariables(parameter))
                {
                    store.AppendValues(variable);
                }

                var list = new TreeView(store) { HeadersVisible = false };
                list.AppendColumn(string.Empty, new CellRendererText(), "text", 0);
                // Activating a row, by double-click or Enter, answers Ok with that row selected.
                list.RowActivated += (sender, args) => dialog.Respond(ResponseType.Ok);
                var scroll = new ScrolledWindow { ShadowType = ShadowType.In, BorderWidth = 12 };
                scroll.Add(list);
                dialog.ContentArea.PackStart(scroll, true, true, 0);
                dialog.ShowAll();
                string result = null;
                if ((ResponseType)dialog.Run() == ResponseType.Ok && list.Selection.GetSelected(out var iter))
                {
                    // The value comes from the store's only column and is read before the dialog
                    // is disposed.
                    result = (string)store.GetValue(iter, 0);
                }

                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Edits the data source in <see cref="DataSourceEditorWindow"/>; true when the user
        /// accepted the changes, which are then written to the data source object.
        /// </summary>
        public static bool ShowDataSourceEditor(BaseConnectionDataSource dataSource)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new DataSourceEditorWindow(dataSource);
                // Run blocks until the editor answers; only Ok counts as accepted, and the window
                // is destroyed whatever the answer.
                var accepted = (ResponseType)window.Run() == ResponseType.Ok;
                window.Destroy();
                return accepted;
            });
        }

        /// <summary>
        /// Asks which kind of data source to add. Returns a new data source of that kind, or null
        /// when the user cancels.
        /// </summary>
        public static BaseConnectionDataSource SelectNewDataSource()
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // Each kind is a factory, so the list can both name the kinds and, after the
                // choice, make a fresh data source; the combo rows follow this order, so row index
                // and factory index agree.
                var kinds = new Func<BaseConnectionDataSource>[]
                {
                    () => new SQLiteConnectionDataSource(),
                    () => new XmlConnectionDataSource(),
                    () => new RDMSConnectionDataSource(),
                    () => new HubConnectionDataSource(),
                    () => new HubPersonalConnectionDataSource(),
                    () => new SQLServerConnectionDataSource(),
                    () => new MySQLConnectionDataSource(),
                    () => new MariaDBConnectionDataSource(),
                    () => new DropBoxConnectionDataSource(),
                    () => new GoogleDriveConnectionDataSource(),
                    () => new DaldevelOnlineDriveConnectionDataSource(),
                    () => new RDMOConnectionDataSource(),
                };
                var dialog = new Dialog(UIResources.gbDataSource, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var combo = new ComboBoxText { BorderWidth = 12 };
                foreach (var kind in kinds)
                {
                    // A throwaway instance supplies the kind's TypeName and is disposed at once;
                    // it is never returned.
                    var sample = kind();
                    combo.AppendText(sample.TypeName);
                    sample.Dispose();
                }

                combo.Active = 0;
                var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
                box.PackStart(new Label(UIResources.lblDataSourceType) { Xalign = 0 }, false, false, 0);
                box.PackStart(combo, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                // The chosen factory runs again, e.g. row 1 gives a new XmlConnectionDataSource,
                // so the caller receives an object not used for the list.
                var result = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0 ? kinds[combo.Active]() : null;
                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Asks for a new password, typed twice. Returns it, or null when the user cancels.
        /// </summary>
        public static string ShowChangePassword()
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.lblChangePassword, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
                var password = new Entry { Visibility = false, ActivatesDefault = true, Hexpand = true };
                var confirm = new Entry { Visibility = false, ActivatesDefault = true, Hexpand = true };
                grid.Attach(new Label(UIResources.lblNewPassword) { Xalign = 0 }, 0, 0, 1, 1);
                grid.Attach(password, 1, 0, 1, 1);
                grid.Attach(new Label(UIResources.lblReEnterPassword) { Xalign = 0 }, 0, 1, 1, 1);
                grid.Attach(confirm, 1, 1, 1, 1);
                dialog.ContentArea.PackStart(grid, true, true, 0);
                dialog.ShowAll();
                string result = null;
                // Run is called again after each failed check, so the dialog stays open until a
                // valid password sets result or the user answers with anything but Ok.
                while (result == null && (ResponseType)dialog.Run() == ResponseType.Ok)
                {
                    // An empty first entry is refused whatever the second holds; a mismatch, e.g.
                    // "abc" against "abd", shows the other message.
                    if (string.IsNullOrEmpty(password.Text))
                    {
                        ShowValidationMessage(MsgResources.TheNewPasswordIsRequired);
                    }
                    else if (password.Text != confirm.Text)
                    {
                        ShowValidationMessage(MsgResources.YourPasswordsDonTMatch);
                    }
                    else
                    {
                        result = password.Text;
                    }
                }

                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// A random password of the length, holding at least one character of each set (when
        /// the length allows).
        /// </summary>
        private static string GeneratePassword(int length, string[] sets)
        {
            // The sets are joined into one pool, e.g. upper case plus digits gives 36 characters,
            // and each position draws from it with equal chance through
            // RandomNumberGenerator.GetInt32.
            var all = string.Concat(sets);
            while (true)
            {
                var password = new string(Enumerable.Range(0, length).Select(i => all[RandomNumberGenerator.GetInt32(all.Length)]).ToArray());
                // A draw missing any set is thrown away and drawn again; when the length is below
                // the number of sets no draw could hold them all, so the first is kept. The pool
                // must not be empty, which the generator's click handler makes sure of.
                if (length < sets.Length || sets.All(set => password.IndexOfAny(set.ToCharArray()) >= 0))
                {
                    return password;
                }
            }
        }
    }
}
