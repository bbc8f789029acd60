/*
 * Modal dialog for entering a password twice, with a strength label that updates as the user
 * types. OK checks that the password is not blank, contains none of the SQLite data source's
 * forbidden characters, and matches the second entry. No Password clears both entries and also
 * responds OK. After the dialog closes, the caller reads Password.
 */
namespace Client.Windows
{
	using System;
	using Client.Helpers;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.DataSources;
	using Daldevel.RemoteDesktopManager.Managers;
	using Daldevel.RemoteDesktopManager.Properties;
	using Gdk;
	using Gtk;
	using Key = Gdk.Key;
	using UI = Gtk.Builder.ObjectAttribute;
	using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

	public class ManagePasswordWindow : BaseModalDialog
	{
		[UI]
        private readonly Entry txtPassword = null;
		[UI]
        private readonly Entry txtReEnterPassword = null;
		[UI]
        private readonly Entry txtPasswordStrength = null;
		[UI]
        private readonly Button butGenerate = null;
		[UI]
        private readonly Button butNoPassword = null;
		[UI]
        private readonly Button butCancel = null;
		[UI]
        private readonly Button butOk = null;
		[UI]
        private readonly Image imgPassword = null;
		[UI]
        private readonly Image imgGeneratePassword = null;

		public ManagePasswordWindow() : this(BuilderHelper.CreateBuilder()) { }

		private ManagePasswordWindow(Builder builder) : base(builder.GetRawOwnedObject("ManagePasswordWindow"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.imgPassword.Pixbuf = ImageResources.RibbonChangePasswordLarge;
			this.imgGeneratePassword.Pixbuf = ImageResources.RibbonPasswordGeneratorSmall;
            // A value of -1 leaves the strength label empty when the dialog first opens.
            this.SetPasswordStrength(-1);
		}

		/// <summary>
		/// Only the first entry is read. The private setter is used by the generator.
		/// </summary>
		public string Password
		{
			get { return this.txtPassword.Text; }
			private set { this.txtPassword.Text = value; }
		}

		/// <summary>
		/// With both entries cleared, the caller sees an OK response with Password equal to the
		/// empty string.
		/// </summary>
		private void OnNoPassword(object sender, EventArgs args)
		{
			this.txtPassword.Text = string.Empty;
			this.txtReEnterPassword.Text = string.Empty;
			this.Respond(ResponseType.Ok);
			this.Hide();
		}

		private void OnCancel(object sender, EventArgs args)
		{
			this.Respond(ResponseType.Cancel);
			this.Hide();
		}

		/// <summary>
		/// Checks run in this order: a blank password returns silently with the dialog still open,
		/// then the forbidden-character check shows an error naming the forbidden characters, then
		/// a mismatch shows a validation message.
		/// </summary>
		private void OnOk(object sender, EventArgs args)
        {
            if (string.IsNullOrWhiteSpace(this.txtPassword.Text))
			{
				return;
			}

			if (!this.IsPasswordValid())
			{
				UIManager.ShowErrorMessage(string.Format(MsgResources.ThePasswordContainsAnInvalidCharacter, SQLiteConnectionDataSource.ForbiddenCharacters));
				return;
			}

			if (!this.IsPasswordMatch())
			{
				UIManager.ShowValidationMessage(MsgResources.YourPasswordsDonTMatch);
				return;
			}

			this.Respond(ResponseType.Ok);
			this.Hide();
		}

		/// <summary>
		/// The generated password fills only the first entry. The re-enter field keeps its old
		/// text, so the user must type the password again before OK passes the match check.
		/// </summary>
		private void OnGeneratePassword(object sender, EventArgs args)
		{
			this.Password = UIManager.ShowPasswordGenerator(true);
		}

		private bool IsPasswordValid()
		{
			return SQLiteConnectionDataSource.ValidatePassword(this.txtPassword.Text);
		}

		private bool IsPasswordMatch()
		{
			// This comparison is ordinal and case-sensitive.
			return string.Equals(this.txtPassword.Text, this.txtReEnterPassword.Text);
		}

		/// <summary>
		/// The estimator is chosen by the data source settings. With None the method returns and
		/// the label keeps whatever it last showed. Zxcvbn and Auto both use the Zxcvbn estimator.
		/// </summary>
		private void OnPasswordChange(object sender, EventArgs args)
		{
            switch (ConnectionManager.DataSourceSettings.PasswordStrengthMethod)
			{
                case PasswordStrengthCalculator.None:
                    return;
                case PasswordStrengthCalculator.Google:
                    this.SetPasswordStrength(PasswordQualityHelper.EstimatePasswordWithGoogleMethod(this.Password));
                    break;
                case PasswordStrengthCalculator.Zxcvbn:
                case PasswordStrengthCalculator.Auto:
                    this.SetPasswordStrength(PasswordQualityHelper.EstimatePasswordWithZxcvbnMethod(this.Password));
                    break;
			}
		}

		/// <summary>
		/// Maps a score to a localized label and one CSS class, clearing old classes first so only
		/// one remains. Scores -1 and 2 give an empty label, because 2 is tested before the ranges,
		/// and 1 means a popular password. Other scores fall into ranges: 0 gives Very Weak, 25
		/// gives Weak, 45 gives Good, 60 gives Strong, 99 gives Very Strong and 100 gives Perfect.
		/// A value above 100 matches no branch, so the text is left unchanged and no class is
		/// added.
		/// </summary>
		private void SetPasswordStrength(int strengthValue)
		{
            this.txtPasswordStrength.StyleContext.ClearClasses();
            if (strengthValue == -1 || strengthValue == 2)
            {
                this.txtPasswordStrength.Text = string.Empty;
                return;
            }

			if (strengthValue == 1)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_PopularPassword", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordPopular");
			}
			else if (strengthValue <= 10)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_VeryWeak", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordVeryWeak");
			}
			else if (strengthValue <= 30)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_Weak", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordWeak");
			}
			else if (strengthValue <= 50)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_Good", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordGood");
			}
			else if (strengthValue <= 70)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_Strong", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordStrong");
			}
			else if (strengthValue < 100)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_VeryStrong", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordVeryStrong");
			}
			else if (strengthValue == 100)
			{
                this.txtPasswordStrength.Text = LocalizationManager.Source.GetTranslationWithNull("PasswordQualityEstimator_Perfect", LocalizationManager.UICulture);
                this.txtPasswordStrength.StyleContext.AddClass("passwordPerfect");
			}
		}
	}
}
