namespace Client.Helpers
{
    using System;
    using System.Linq;
    using Zxcvbn.Matcher;

    /// <summary>
    /// Rates passwords on a scale of 0 to 100.
    /// </summary>
    public static class PasswordQualityHelper
    {
        /// <summary>
        /// The rating of the password by the zxcvbn estimator: its entropy in bits, from 3 up to
        /// 100; 1 for a password of the list of common passwords; -1 for no password.
        /// </summary>
        public static int EstimatePasswordWithZxcvbnMethod(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return -1;
            }

            var result = Zxcvbn.Zxcvbn.MatchPassword(password, null);
            if (result.MatchSequence.Count == 1 && result.MatchSequence[0] is DictionaryMatch match && match.DictionaryName == "passwords" && match.Token == password)
            {
                return 1;
            }

            return (int)Math.Clamp(Math.Round(result.Entropy), 3, 100);
        }

        /// <summary>
        /// The rating of the password by its length and by how many kinds of characters it mixes
        /// (lower case, upper case, digits, others): four points a character, times half the
        /// number of kinds, from 3 up to 100; -1 for no password.
        /// </summary>
        public static int EstimatePasswordWithGoogleMethod(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return -1;
            }

            var kinds = new Func<char, bool>[] { char.IsLower, char.IsUpper, char.IsDigit, c => !char.IsLetterOrDigit(c) }.Count(kind => password.Any(kind));
            return Math.Clamp(password.Length * 4 * kinds / 2, 3, 100);
        }
    }
}
