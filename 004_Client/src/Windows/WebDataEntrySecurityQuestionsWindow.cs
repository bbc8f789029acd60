/*
 * Shows the security questions of the connection's data entry in an editable two-column list and
 * writes them back to the entry only when the dialog answers Ok. Cell edits reach the store
 * through SetText, Add appends a blank row and starts editing its question, and Remove deletes the
 * selected row. In view mode the cells are read-only and the Add, Remove and Ok buttons are
 * disabled.
 */
namespace Client.Windows
{
	using System.Collections.Generic;
	using Client.Helpers;
	using Daldevel.RemoteDesktopManager.Business;
	using Gtk;
	using UI = Gtk.Builder.ObjectAttribute;

	/// <summary>
	/// Edits the security questions of a web entry and their answers. Ok writes them to the
	/// entry; view mode shows them without editing.
	/// </summary>
	public class WebDataEntrySecurityQuestionsWindow : BaseModalDialog
	{
		private const int COLUMN_QUESTION = 0;
		private const int COLUMN_ANSWER = 1;

		[UI]
		private readonly TreeView tvQuestions = null;
		[UI]
		private readonly ListStore storeQuestions = null;
		[UI]
		private readonly CellRendererText cellQuestion = null;
		[UI]
		private readonly CellRendererText cellAnswer = null;
		[UI]
		private readonly Button butAdd = null;
		[UI]
		private readonly Button butRemove = null;
		[UI]
		private readonly Button butOk = null;

		private readonly Connection connection;

		public WebDataEntrySecurityQuestionsWindow(Connection connection, bool isViewMode) : this(connection, isViewMode, BuilderHelper.CreateBuilder()) { }

		private WebDataEntrySecurityQuestionsWindow(Connection connection, bool isViewMode, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
		{
			builder.Autoconnect(this);
			this.Translate();
			this.connection = connection;

			// A null question list gives an empty store, and null texts become empty strings, so
			// every row holds non-null strings for Save to trim.
			foreach (var item in connection.DataEntry.SecurityQuestions ?? new SecurityQuestionItem[0])
			{
				this.storeQuestions.AppendValues(item.Question ?? string.Empty, item.Answer ?? string.Empty);
			}

			this.cellQuestion.Editable = this.cellAnswer.Editable = !isViewMode;
			this.butAdd.Sensitive = this.butRemove.Sensitive = this.butOk.Sensitive = !isViewMode;
			// Cancel or closing the dialog leaves the entry unchanged, since only Ok calls Save.
			this.Response += (sender, args) =>
			{
				if (args.ResponseId == ResponseType.Ok)
				{
					this.Save();
				}
			};
		}

		/// <summary>
		/// Rows without a question are dropped.
		/// </summary>
		private void Save()
		{
			var items = new List<SecurityQuestionItem>();
			this.storeQuestions.Foreach((model, path, iter) =>
			{
				// Questions are trimmed and answers kept as typed; a row whose question is "  "
				// with answer "x" is dropped.
				var question = ((string)model.GetValue(iter, COLUMN_QUESTION)).Trim();
				if (question.Length > 0)
				{
					items.Add(new SecurityQuestionItem { Question = question, Answer = (string)model.GetValue(iter, COLUMN_ANSWER) });
				}

				// Returning false keeps Foreach walking to the last row.
				return false;
			});
			// The entry's array is replaced whole, so rows removed in the dialog are gone from the
			// entry.
			this.connection.DataEntry.SecurityQuestions = items.ToArray();
		}

		private void OnAdd(object sender, System.EventArgs args)
		{
			var iter = this.storeQuestions.AppendValues(string.Empty, string.Empty);
			// The new row's path lets the cursor start editing its question cell at once.
			this.tvQuestions.SetCursor(this.storeQuestions.GetPath(iter), this.tvQuestions.Columns[COLUMN_QUESTION], true);
		}

		private void OnRemove(object sender, System.EventArgs args)
		{
			if (this.tvQuestions.Selection.GetSelected(out var iter))
			{
				// Nothing happens when no row is selected.
				this.storeQuestions.Remove(ref iter);
			}
		}

		private void OnQuestionEdited(object sender, EditedArgs args) => this.SetText(args.Path, COLUMN_QUESTION, args.NewText);

		private void OnAnswerEdited(object sender, EditedArgs args) => this.SetText(args.Path, COLUMN_ANSWER, args.NewText);

		private void SetText(string path, int column, string text)
		{
			// GetIter fails when the path no longer names a row, and the edit is then dropped.
			if (this.storeQuestions.GetIter(out var iter, new TreePath(path)))
			{
				this.storeQuestions.SetValue(iter, column, text);
			}
		}
	}
}
