using Client.Helpers;
using Gtk;

namespace Client.Views.TextEditor.Markdown
{
    /// <summary>
    /// Editor of a Markdown text: a scrolled, wrapping text view in a fixed-width font.
    /// </summary>
    public class MarkDownEditorView : ScrolledWindow
    {
#pragma warning disable 0649
        [Builder.Object] private readonly TextView txtMarkdown;
#pragma warning restore 0649

        public MarkDownEditorView() : this(BuilderHelper.CreateBuilder())
        {
        }

        private MarkDownEditorView(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
        }

        public string Text
        {
            get => txtMarkdown.Buffer.Text;
            set => txtMarkdown.Buffer.Text = value ?? string.Empty;
        }
    }
}
