/*
 * Checks client helpers on the running program's GTK thread. The areas are: translating resource
 * keys in widgets, filling combo boxes from enums, running work on the GTK thread, yes/no and text
 * prompts, WebView navigation callbacks, and the password entry with its visibility button and
 * strength field. Prompt tests register a WhenShown handler in one Run call and then call the
 * prompting method from the test thread. The handler answers the dialog that the method opens.
 */
namespace Client.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Client.Controls;
    using Client.Helpers;
    using Client.Views.Controls;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Xunit;
    using Gtk = global::Gtk;

    [Collection("Gtk")]
    public class FoundationTests
    {
        private readonly GtkProgram program;

        public FoundationTests(GtkProgram program) => this.program = program;

        [Fact]
        public void TranslateReplacesResourceKeysAndLeavesOtherTexts()
        {
            this.program.Run(() =>
            {
                // The message is itself a resource key name but is shown unchanged in the text
                // view. The title, check box label and OK button are translated.
                var window = new SystemMessageWindow("lblName");
                Assert.Equal(UIResources.gbSystemMessage, window.Title);
                Assert.Equal(UIResources.lblDontShowThisMessageAgain, Ui.Field<Gtk.CheckButton>(window, "chkDontShowAgain").Label);
                Assert.NotNull(Ui.Button(window, UIResources.butOk));
                Assert.Equal("lblName", Ui.Field<Gtk.TextView>(window, "txtMessage").Buffer.Text);
                window.Destroy();

                var frame = new Gtk.Frame("gbGeneral");
                var label = new Gtk.Label("lblHost") { TooltipText = "lblUrl" };
                var box = new Gtk.Box(Gtk.Orientation.Vertical, 0);
                box.Add(label);
                box.Add(new Gtk.Label("no such key"));
                frame.Add(box);
                // Translate walks the widget tree: the frame label, the nested label's text and
                // its tooltip are replaced, while a text that is not a key stays as it is.
                frame.Translate();
                Assert.Equal(UIResources.gbGeneral, frame.Label);
                Assert.Equal(UIResources.lblHost, label.Text);
                Assert.Equal(UIResources.lblUrl, label.TooltipText);
                Assert.Equal("no such key", ((Gtk.Label)box.Children[1]).Text);
                frame.Destroy();
            });
        }

        [Fact]
        public void EnumHelperFillsSelectsAndRelabelsCombos()
        {
            this.program.Run(() =>
            {
                // Column 0 holds the display text and column 1 a value. The "kept" row added first
                // shows that populating appends rather than clearing.
                var combo = new Gtk.ComboBox(new Gtk.ListStore(typeof(string), typeof(object)));
                combo.Model.SetValue(((Gtk.ListStore)combo.Model).AppendValues("kept", null), 0, "kept");
                // Per the asserted rows, EndWith, given in the second argument, is left out.
                // StartWith takes the label "Starts" from the dictionary, and Equals and Contains
                // use their localized text. The active row is 2 (Contains): Equals is rejected by
                // the predicate and Contains is accepted.
                combo.PopulateLocalized(value => value != CompareMethod.Equals, new[] { CompareMethod.EndWith }, new Dictionary<CompareMethod, string> { { CompareMethod.StartWith, "Starts" } });

                var rows = new List<string>();
                combo.Model.Foreach((model, path, iter) => { rows.Add((string)model.GetValue(iter, 0)); return false; });
                Assert.Equal(new[] { "kept", LocalizationManager.GetEnumText(CompareMethod.Equals), LocalizationManager.GetEnumText(CompareMethod.Contains), "Starts" }, rows);
                Assert.Equal(2, combo.Active);

                // The row whose value matches becomes active: StartWith at index 3, after the kept
                // row and two enum rows.
                combo.SetValue<CompareMethod>(value => value == CompareMethod.StartWith);
                Assert.Equal(3, combo.Active);
                // Rewrites column 0 of the matching row, Equals at index 1.
                combo.SetItemText<CompareMethod>(value => value == CompareMethod.Equals, "Same");
                combo.Model.IterNthChild(out var iter, 1);
                Assert.Equal("Same", combo.Model.GetValue(iter, 0));

                var values = new List<ConnectionType>();
                // Values passed after the callback are skipped: Group is seen exactly once and
                // Root never.
                EnumHelper.EachValue<ConnectionType>(values.Add, ConnectionType.Root);
                Assert.Single(values, ConnectionType.Group);
                Assert.DoesNotContain(ConnectionType.Root, values);
            });
        }

        [Fact]
        public void ThreadManagerRunsOnTheGtkThreadAndWaits()
        {
            // Returning the current thread from Run gives the GTK thread to compare against.
            var gtkThread = this.program.Run(() => Thread.CurrentThread);
            Thread ranOn = null;
            // With false as the second argument, the action runs on the GTK thread and an
            // exception it throws reaches the caller. The last call uses the default argument, and
            // the test expects it not to throw.
            ThreadManager.Invoke(() => ranOn = Thread.CurrentThread, false);
            Assert.Same(gtkThread, ranOn);
            Assert.Equal(42, ThreadManager.InvokeAndReturn(() => 42));
            Assert.Throws<InvalidOperationException>(() => ThreadManager.Invoke(() => throw new InvalidOperationException(), false));
            ThreadManager.Invoke(() => throw new InvalidOperationException());
        }

        [Fact]
        public void PromptsReturnTheUsersAnswer()
        {
            this.program.Run(() => Ui.WhenShown<Gtk.MessageDialog>(dialog => Ui.Button(dialog, "_Yes").Click()));
            Assert.Equal(System.Windows.Forms.DialogResult.Yes, UIManager.ShowYesNoQuestionMessage("Delete?"));
            // Closing the dialog through DeleteEvent counts as No.
            this.program.Run(() => Ui.WhenShown<Gtk.MessageDialog>(dialog => dialog.Respond(Gtk.ResponseType.DeleteEvent)));
            Assert.Equal(System.Windows.Forms.DialogResult.No, UIManager.ShowYesNoQuestionMessage("Delete?"));

            this.program.Run(() => Ui.WhenShown<Gtk.Dialog>(dialog =>
            {
                // The first entry of the dialog takes the code. Ok returns its text; Cancel
                // returns null even though a non-null second argument is passed.
                Ui.Entries(dialog)[0].Text = "123456";
                dialog.Respond(Gtk.ResponseType.Ok);
            }));
            Assert.Equal("123456", UIService.ShowTextFieldDialog("Two-factor", null, UIResources.lblTwoFactorKey));
            this.program.Run(() => Ui.WhenShown<Gtk.Dialog>(dialog => dialog.Respond(Gtk.ResponseType.Cancel)));
            Assert.Null(UIService.ShowTextFieldDialog("Two-factor", "x", UIResources.lblTwoFactorKey));
        }

        [Fact]
        public void WebViewReportsTheNavigationItIsAskedFor()
        {
            string asked = null;
            var window = this.program.Run(() =>
            {
                var view = WebView.NewWebView();
                var webView = new WebView(view, WebView.webview_get_view(view)) { Visible = true };
                webView.OnDecidePolicyHandler += (v, decision, type) =>
                {
                    // Only navigation decisions record the URI; other decision types are still
                    // answered with true.
                    if (type == WebView.WebKitPolicyDecisionType.NavigationAction)
                    {
                        asked = webView.GetDecisionUri(decision);
                    }

                    return true;
                };
                var toplevel = new Gtk.Window("web") { DefaultWidth = 200, DefaultHeight = 200 };
                toplevel.Add(webView);
                toplevel.ShowAll();
                webView.Open("rdm://open?entry=1");
                return toplevel;
            });
            // The decision comes after Run has returned, so the test thread polls the shared
            // string with Volatile.Read for up to 30 seconds.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref asked) != null, TimeSpan.FromSeconds(30)));
            Assert.Equal("rdm://open?entry=1", asked);
            this.program.Run(window.Dispose);
        }

        [Fact]
        public void PasswordFieldsHideRevealAndRateThePassword()
        {
            this.program.Run(() =>
            {
                var builder = new Gtk.Builder();
                // An inline builder supplies a raw button and two entries for the wrappers, so no
                // UI file is needed.
                builder.AddFromString("<interface><object class='GtkButton' id='b'/><object class='GtkEntry' id='p'/><object class='GtkEntry' id='s'/></interface>");
                var button = new PasswordVisibilityButton(builder.GetRawOwnedObject("b"));
                var password = new PasswordEntry(builder.GetRawOwnedObject("p"), button) { TouchConnection = new Connection { Name = "Mail" } };
                // The strength field is built on the password entry and rates its text; the
                // visibility button passed to the password entry is what toggles it.
                var strength = new PasswordStrengthEntry(builder.GetRawOwnedObject("s"), password);
                Assert.False(password.Visibility);
                Assert.Equal(string.Empty, strength.Text);

                password.Password = "password";
                // A common password is rated as popular and gets passwordPopular as its only style
                // class. A long mixed password gets one different class instead.
                Assert.Equal(UIResources.PasswordQualityEstimator_PopularPassword, strength.Text);
                Assert.Equal(new[] { "passwordPopular" }, strength.StyleContext.ListClasses());
                password.Password = "Tr0ub4dor&3-correct-horse-battery";
                Assert.Single(strength.StyleContext.ListClasses());
                Assert.NotEqual("passwordPopular", strength.StyleContext.ListClasses()[0]);

                // Starting hidden, each click of the button flips visibility.
                button.Click();
                Assert.True(password.Visibility);
                button.Click();
                Assert.False(password.Visibility);
            });
        }
    }
}
