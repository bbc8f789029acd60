/*
 * Builds a self-contained HTML page for a list of entries. Export writes the head with the inline
 * style and script, then WriteConnection renders each entry as a header plus a table whose rows
 * come from GetOverviewRows. WriteRow and RenderValue turn each row kind into markup. Secrets pass
 * through RenderSecret, whose spans are read back in the browser by the script's decryptText or
 * revealText. The page goes to a memory stream through NonClosingStream, and its bytes are read
 * once the writer is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The HTML overview of entries: for each entry its image, name, type and the lines its
    /// descriptors give (<see cref="OverviewRow"/>), written as a page. Secrets that may be
    /// revealed are kept in the page, encrypted with the export password when one is given.
    /// </summary>
    public static class HtmlExportService
    {
        /// <summary>
        /// The rules here match the classes the writer emits; body.Dark takes effect when the
        /// body's class list, built from Appearance and Mode, contains Dark.
        /// </summary>
        private const string Style = @"body { font-family: sans-serif; font-size: 13px; color: #222; background: #fff; margin: 12px; }
body.Dark { color: #ddd; background: #2b2b2b; }
h1 { font-size: 18px; }
.entry { margin-bottom: 18px; }
.entry .header img { width: 32px; height: 32px; vertical-align: middle; }
.entry .header .name { font-size: 16px; font-weight: bold; margin-left: 6px; }
.entry .header .type { color: #888; margin-left: 6px; }
table.overview td.label { color: #666; padding: 2px 12px 2px 0; vertical-align: top; white-space: nowrap; }
table.overview td.value { padding: 2px 0; }
table.table th { text-align: left; padding-right: 12px; }
table.table td { padding-right: 12px; }
.keyword { border: 1px solid #aaa; border-radius: 3px; padding: 0 4px; margin-right: 4px; }
a.encrypted, a.secret { cursor: pointer; }
.button svg { width: 16px; height: 16px; vertical-align: middle; }";

        /// <summary>
        /// md5 returns 16 bytes for a byte array. decryptText base64-decodes the span's data
        /// attribute and takes bytes 8 to 15 as salt. It hashes the previous block, the password
        /// and the salt three times (filled 0, 16, 32) to fill 48 bytes. The first 32 bytes are the
        /// AES-CBC key, the last 16 the IV, and the ciphertext runs from byte 16. A wrong password
        /// or a cancelled decrypt shows an alert, while cancelling the prompt does nothing.
        /// revealText only base64-decodes data-secret into the span.
        /// </summary>
        private const string Script = @"function md5(bytes) {
  var k = [], s = [7,12,17,22,7,12,17,22,7,12,17,22,7,12,17,22,5,9,14,20,5,9,14,20,5,9,14,20,5,9,14,20,4,11,16,23,4,11,16,23,4,11,16,23,4,11,16,23,6,10,15,21,6,10,15,21,6,10,15,21,6,10,15,21];
  for (var i = 0; i < 64; i++) k[i] = Math.floor(Math.abs(Math.sin(i + 1)) * 4294967296) | 0;
  var n = bytes.length, words = new Array((((n + 8) >> 6) + 1) * 16).fill(0);
  for (var i = 0; i < n; i++) words[i >> 2] |= bytes[i] << ((i % 4) * 8);
  words[n >> 2] |= 0x80 << ((n % 4) * 8);
  words[words.length - 2] = n * 8;
  var a0 = 0x67452301, b0 = 0xefcdab89 | 0, c0 = 0x98badcfe | 0, d0 = 0x10325476;
  for (var j = 0; j < words.length; j += 16) {
    var a = a0, b = b0, c = c0, d = d0;
    for (var i = 0; i < 64; i++) {
      var f, g;
      if (i < 16) { f = (b & c) | (~b & d); g = i; }
      else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) % 16; }
      else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) % 16; }
      else { f = c ^ (b | ~d); g = (7 * i) % 16; }
      var t = d; d = c; c = b;
      var x = (a + f + k[i] + words[j + g]) | 0;
      b = (b + ((x << s[i]) | (x >>> (32 - s[i])))) | 0; a = t;
    }
    a0 = (a0 + a) | 0; b0 = (b0 + b) | 0; c0 = (c0 + c) | 0; d0 = (d0 + d) | 0;
  }
  var out = new Uint8Array(16), r = [a0, b0, c0, d0];
  for (var i = 0; i < 16; i++) out[i] = (r[i >> 2] >>> ((i % 4) * 8)) & 255;
  return out;
}
function decryptText(id) {
  var span = document.getElementById(id);
  var password = prompt('Password');
  if (password === null) return;
  var data = Uint8Array.from(atob(span.getAttribute('data')), function (c) { return c.charCodeAt(0); });
  var salt = data.slice(8, 16), pass = new TextEncoder().encode(password), keyIv = new Uint8Array(48), block = new Uint8Array(0);
  for (var filled = 0; filled < 48; filled += 16) {
    var input = new Uint8Array(block.length + pass.length + 8);
    input.set(block); input.set(pass, block.length); input.set(salt, block.length + pass.length);
    block = md5(input); keyIv.set(block.slice(0, Math.min(16, 48 - filled)), filled);
  }
  crypto.subtle.importKey('raw', keyIv.slice(0, 32), 'AES-CBC', false, ['decrypt'])
    .then(function (key) { return crypto.subtle.decrypt({ name: 'AES-CBC', iv: keyIv.slice(32, 48) }, key, data.slice(16)); })
    .then(function (plain) { span.textContent = new TextDecoder().decode(plain); })
    .catch(function () { alert('Wrong password'); });
}
function revealText(link) {
  var span = link.parentNode;
  span.textContent = new TextDecoder().decode(Uint8Array.from(atob(span.getAttribute('data-secret')), function (c) { return c.charCodeAt(0); }));
}";

        /// <summary>
        /// The page of the entries, titled <paramref name="title"/>.
        /// </summary>
        public static string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            // A null set of parameters falls back to defaults, so the body class and every
            // descriptor's ExportToHtml get a non-null object.
            parameters ??= new HtmlExportParameters();
            using (var stream = new MemoryStream())
            {
                // NonClosingStream keeps the memory stream open past the writer's disposal, so it
                // can still be read below.
                using (var writer = new HtmlWriter(new NonClosingStream(stream)))
                {
                    writer.WriteLine("<!DOCTYPE html>");
                    using (writer.PushTag("html"))
                    {
                        using (writer.PushTag("head"))
                        {
                            writer.WriteLine("<meta charset=\"utf-8\">");
                            // The title is HTML-encoded, but Style and Script are constants
                            // inserted as they are.
                            writer.WriteLine($"<title>{Encode(title)}</title>");
                            writer.WriteLine($"<style>{Style}</style>");
                            writer.WriteLine($"<script>{Script}</script>");
                        }

                        // Appearance and Mode become two space-separated classes, so CSS can match
                        // either one on its own.
                        using (writer.PushTag("body", null, $"{parameters.Appearance} {parameters.Mode}"))
                        {
                            // The heading appears only with a title and not exactly one entry: one
                            // entry already shows its name in its header, and zero entries with a
                            // title give a page holding just the heading.
                            if (!string.IsNullOrEmpty(title) && connections.Count != 1)
                            {
                                writer.WriteLine($"<h1>{Encode(title)}</h1>");
                            }

                            foreach (var connection in connections)
                            {
                                WriteConnection(writer, connection, parameters);
                            }
                        }
                    }
                }

                // Read after the writer's using block ends, so whatever it wrote on disposal is
                // included; decoded as UTF-8, the charset the head declares.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// The image of the entry's type as a data address an HTML page can show.
        /// </summary>
        public static string GetImageFromConnection(Connection connection)
            => "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(ImageResources.GetSvgRaw(GetSvgName(connection))));

        /// <summary>
        /// The lines of the entry's overview: those of its type's connector descriptor, or for a
        /// data entry those of each data type it holds.
        /// </summary>
        public static OverviewRow[] GetOverviewRows(Connection connection, HtmlExportParameters parameters)
        {
            // Each type info is mapped to its descriptor, unknown ones are dropped, and their rows
            // are concatenated in info order; with two infos and one unknown, only the known one's
            // rows appear.
            if (connection.ConnectionType == ConnectionType.DataEntry)
            {
                return connection.DataEntry.ConnectionTypeInfos
                    .Select(info => DataEntryConnectionTypeService.Find(info.DataEntryConnectionType, info.SubConnectionType))
                    .Where(descriptor => descriptor != null)
                    .SelectMany(descriptor => descriptor.ExportToHtml(connection, parameters))
                    .ToArray();
            }

            // Every other kind uses its connector descriptor; with none, the entry's table stays
            // empty.
            return ConnectionTypeService.FindConnectorDescriptor(connection)?.ExportToHtml(connection, parameters) ?? new OverviewRow[0];
        }

        /// <summary>
        /// The date in the UI language's short or long form; nothing for no date.
        /// </summary>
        public static string GetRowValueDate(DateTime? dateTime, bool longDateFormat)
        {
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            // The UI culture supplies both the pattern and the formatting, so month and day names
            // match the chosen language.
            var format = LocalizationService.UICulture.DateTimeFormat;
            return dateTime.Value.ToString(longDateFormat ? format.LongDatePattern : format.ShortDatePattern, LocalizationService.UICulture);
        }

        /// <summary>
        /// Null-safe encoding, used for every piece of text put into markup.
        /// </summary>
        private static string Encode(string value) => WebUtility.HtmlEncode(value ?? string.Empty);

        internal static string GetSvgName(Connection connection)
        {
            // For a data entry, only its first type info picks the image; with no info or no
            // descriptor, the general lookup and then the RDM image are used.
            if (connection.ConnectionType == ConnectionType.DataEntry)
            {
                var info = connection.DataEntry.ConnectionTypeInfos.FirstOrDefault();
                var dataEntryDescriptor = info == null ? null : DataEntryConnectionTypeService.Find(info.DataEntryConnectionType, info.SubConnectionType);
                if (dataEntryDescriptor != null)
                {
                    return dataEntryDescriptor.SvgName;
                }
            }

            return ConnectionTypeService.Find(connection)?.SvgName ?? SvgNames.RDM;
        }

        private static string GetTypeName(Connection connection)
        {
            // A data entry is named by the first registered data-entry descriptor, whatever types
            // the entry holds; with no descriptors, it falls through to the general lookup.
            if (connection.ConnectionType == ConnectionType.DataEntry && DataEntryConnectionTypeService.Descriptors.Length > 0)
            {
                return DataEntryConnectionTypeService.Descriptors[0].TypeName(connection);
            }

            // When no connection-type descriptor matches, the localized text of the ConnectionType
            // value is shown.
            return ConnectionTypeService.Find(connection)?.TypeName(connection) ?? LocalizationManager.GetEnumText(connection.ConnectionType);
        }

        /// <summary>
        /// A secret: masked when it may not be revealed; encrypted with the export password
        /// (decryptText asks for it); else kept for revealText.
        /// </summary>
        private static string RenderSecret(string value, string key, bool canReveal)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // When the secret may not be revealed, only the mask goes into the page, so the value
            // is not in the page at all.
            if (!canReveal)
            {
                return "******";
            }

            if (!string.IsNullOrEmpty(key))
            {
                // A fresh id for each secret lets decryptText find its own span when a page holds
                // many encrypted values.
                var id = Guid.NewGuid();
                return $"<span id=\"{id}\" data=\"{UnsafeEncryptionUtils.GibberishAesEncrypt(value, key)}\"><a class=\"encrypted\" onclick=\"javascript:decryptText('{id}')\">******</a></span>";
            }

            // Without an export password, the value is stored base64-encoded in data-secret, and
            // revealText swaps the mask for it on click.
            return $"<span data-secret=\"{Convert.ToBase64String(Encoding.UTF8.GetBytes(value))}\"><a class=\"secret\" onclick=\"javascript:revealText(this)\">******</a></span>";
        }

        private static string RenderValue(OverviewRow row)
        {
            // Row subclasses are matched by type, and anything not listed falls to plain encoded
            // text.
            switch (row)
            {
                case OverviewRowPassword password:
                    return RenderSecret(password.Value, password.Key, password.CanReveal);
                case OverviewRowHref href:
                    // An empty display value gives nothing. Otherwise the text link and the button
                    // both point to Href, and ButtonSvg is inserted unencoded.
                    return string.IsNullOrEmpty(href.Value)
                        ? string.Empty
                        : $"<a href=\"{Encode(href.Href)}\">{Encode(href.Value)}</a> <a class=\"button\" href=\"{Encode(href.Href)}\">{href.ButtonSvg}</a>";
                case OverviewRowKeyword keyword:
                    // A null keyword list gives an empty cell; each keyword becomes its own boxed
                    // span.
                    return string.Concat((keyword.Keywords ?? new string[0]).Select(word => $"<span class=\"keyword\">{Encode(word)}</span>"));
                default:
                    // Newlines are replaced after encoding, so the inserted breaks stay markup:
                    // "a<b\nc" becomes "a&lt;b<br>c".
                    return Encode(row.Value).Replace("\n", "<br>");
            }
        }

        private static void WriteConnection(HtmlWriter writer, Connection connection, HtmlExportParameters parameters)
        {
            using (writer.PushTag("div", null, "entry"))
            {
                using (writer.PushTag("div", null, "header"))
                {
                    writer.WriteLine($"<img src=\"{GetImageFromConnection(connection)}\"><span class=\"name\">{Encode(connection.Name)}</span><span class=\"type\">{Encode(GetTypeName(connection))}</span>");
                }

                using (writer.PushTag("table", null, "overview"))
                {
                    foreach (var row in GetOverviewRows(connection, parameters))
                    {
                        WriteRow(writer, row);
                    }
                }
            }
        }

        private static void WriteRow(HtmlWriter writer, OverviewRow row)
        {
            // A space row spans both columns to add a gap between groups of rows.
            if (row is OverviewRowSpace)
            {
                writer.WriteLine("<tr class=\"Space\"><td colspan=\"2\">&nbsp;</td></tr>");
                return;
            }

            if (row is OverviewTable table)
            {
                // A table whose Value is empty is skipped entirely, even when it has headers or
                // rows.
                if (string.IsNullOrEmpty(table.Value))
                {
                    return;
                }

                using (writer.PushTag("tr", null, "Table"))
                using (writer.PushTag("td", "colspan=\"2\""))
                using (writer.PushTag("table", null, "table"))
                {
                    // Null headers give an empty header row, and null rows give no body.
                    writer.WriteLine("<tr>" + string.Concat((table.Headers ?? new string[0]).Select(header => $"<th>{Encode(header)}</th>")) + "</tr>");
                    foreach (var cells in table.Rows ?? new OverviewTable.Entry[0][])
                    {
                        // A password cell goes through RenderSecret even when it is also marked
                        // bold.
                        writer.WriteLine("<tr>" + string.Concat(cells.Select(cell => "<td>" + (cell.IsPassword ? RenderSecret(cell.Value, cell.Key, cell.CanReveal) : cell.Bold ? $"<b>{Encode(cell.Value)}</b>" : Encode(cell.Value)) + "</td>")) + "</tr>");
                    }
                }

                return;
            }

            // ClassName is set on the row and on both cells, so CSS can style the label and value
            // of a row kind separately.
            writer.WriteLine($"<tr class=\"{Encode(row.ClassName)}\"><td class=\"label {Encode(row.ClassName)}\">{Encode(row.Label)}</td><td class=\"value {Encode(row.ClassName)}\">{RenderValue(row)}</td></tr>");
        }

        /// <summary>
        /// Keeps the page's stream open when its writer is disposed, so the page can be read.
        /// </summary>
        private class NonClosingStream : Stream
        {
            private readonly Stream inner;

            public NonClosingStream(Stream inner) => this.inner = inner;

            /// <summary>
            /// The wrapper only passes writes through; reading, seeking and setting the position or
            /// length are refused, while Length and Position are read from the inner stream.
            /// </summary>
            public override bool CanRead => false;

            public override bool CanSeek => false;

            public override bool CanWrite => true;

            public override long Length => this.inner.Length;

            public override long Position
            {
                get => this.inner.Position;
                set => throw new NotSupportedException();
            }

            public override void Flush() => this.inner.Flush();

            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

            public override void SetLength(long value) => throw new NotSupportedException();

            /// <summary>
            /// Writes go straight to the inner stream; Dispose is not overridden, so disposing the
            /// wrapper never disposes the inner stream.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count) => this.inner.Write(buffer, offset, count);
        }
    }
}
