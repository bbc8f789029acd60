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
    }
}
