/*
 * Writes indented HTML to a stream one line at a time, through a StreamWriter that flushes after
 * every write. PushTag builds the opening tag and hands it to PushIndent, which writes that line,
 * raises the indent level and returns a disposable. Disposing it lowers the level and writes the
 * closing line, so nested using blocks produce nested tags. The indent level is shared by all
 * writes, so contexts must be disposed in the reverse order of opening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class HtmlWriter : IDisposable
    {
        private readonly char indentChar;
        private readonly int indentCharCount;
        private int currentIndent;
        private StreamWriter writer;

        public HtmlWriter(Stream stream, char indentChar = ' ', int indentCharCount = 4)
        {
            writer = new StreamWriter(stream);
            writer.AutoFlush = true;
            this.indentChar = indentChar;
            this.indentCharCount = indentCharCount;
        }

        public void Dispose()
        {
            writer.Close();
            writer = null;
        }

        public IDisposable PushIndent(string start, string end)
        {
            WriteLine(start);
            currentIndent++;
            return new IndentContext(this, end);
        }

        public IDisposable PushTag(string tag, string attributes = null, string @class = null)
        {
            if (attributes == null)
            {
                attributes = string.Empty;
            }

            if (@class != null)
            {
                // Example: attributes colspan="2" with class x become colspan="2" class="x", and
                // the space added below gives <td colspan="2" class="x">.
                attributes = string.Join(" ", attributes, $"class=\"{@class}\"");
            }

            if (!string.IsNullOrEmpty(attributes))
            {
                attributes = $" {attributes}";
            }

            return PushIndent($"<{tag}{attributes}>", $"</{tag}>");
        }

        public void Write(string text)
        {
            // Indentation is written on every call, so several Write calls on one line each add
            // their own prefix.
            WriteIndentation();
            writer.Write(text);
        }

        public void WriteLine()
        {
            // Writes a bare line break with no indentation.
            writer.WriteLine();
        }

        public void WriteLine(string line)
        {
            WriteIndentation();
            writer.WriteLine(line);
        }

        public void WriteLines(params string[] lines)
        {
            WriteLines((IEnumerable<string>)lines);
        }

        public void WriteLines(IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                WriteLine(line);
            }
        }

        private void PopIndent()
        {
            // Clamped at zero, so an extra pop cannot give new string a negative repeat count.
            currentIndent = Math.Max(--currentIndent, 0);
        }

        private void WriteIndentation()
        {
            writer.Write(new string(indentChar, currentIndent * indentCharCount));
        }

        private class IndentContext : IDisposable
        {
            private readonly string endLine;
            private HtmlWriter writer;

            public IndentContext(HtmlWriter writer, string endLine)
            {
                this.writer = writer;
                this.endLine = endLine;
            }

            public void Dispose()
            {
                // Pops before writing, so the closing tag lines up with its opening tag; clearing
                // writer makes a second Dispose do nothing.
                writer?.PopIndent();
                writer?.WriteLine(this.endLine);
                this.writer = null;
            }
        }
    }
}
