namespace Client.Views.Controls
{
    using System;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;

    /// <summary>
    /// A read-only field that rates the password of a <see cref="PasswordEntry"/> as it is typed:
    /// a word and a style class (passwordPopular ... passwordPerfect).
    /// </summary>
    public class PasswordStrengthEntry : Entry
    {
        private readonly PasswordEntry passwordEntry;

        public PasswordStrengthEntry(IntPtr raw, PasswordEntry passwordEntry) : base(GtkWrapper.Adopt(raw))
        {
            this.IsEditable = false;
            this.CanFocus = false;
            this.passwordEntry = passwordEntry;
            passwordEntry.Changed += (sender, args) => this.ShowStrength();
            this.ShowStrength();
        }

        private void ShowStrength()
        {
            this.StyleContext.ClearClasses();
            var (key, styleClass) = Rate(PasswordQualityHelper.EstimatePasswordWithZxcvbnMethod(this.passwordEntry.Password));
            this.Text = key == null ? string.Empty : LocalizationManager.Source.GetTranslationWithNull(key, LocalizationManager.UICulture) ?? string.Empty;
            if (styleClass != null)
            {
                this.StyleContext.AddClass(styleClass);
            }
        }

        /// <summary>
        /// The text key and style class of a rating: 1 is a popular password, up to 10 very
        /// weak, 30 weak, 50 good, 70 strong, below 100 very strong, 100 perfect; -1 is none.
        /// </summary>
        private static (string Key, string StyleClass) Rate(int strength)
        {
            if (strength < 1)
            {
                return (null, null);
            }

            if (strength == 1)
            {
                return ("PasswordQualityEstimator_PopularPassword", "passwordPopular");
            }

            if (strength <= 10)
            {
                return ("PasswordQualityEstimator_VeryWeak", "passwordVeryWeak");
            }

            if (strength <= 30)
            {
                return ("PasswordQualityEstimator_Weak", "passwordWeak");
            }

            if (strength <= 50)
            {
                return ("PasswordQualityEstimator_Good", "passwordGood");
            }

            if (strength <= 70)
            {
                return ("PasswordQualityEstimator_Strong", "passwordStrong");
            }

            return strength < 100 ? ("PasswordQualityEstimator_VeryStrong", "passwordVeryStrong") : ("PasswordQualityEstimator_Perfect", "passwordPerfect");
        }
    }
}
