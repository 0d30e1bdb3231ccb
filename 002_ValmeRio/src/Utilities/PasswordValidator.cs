/*
 * Scores a password by its length and by the kinds of characters it contains, then turns the
 * resulting PasswordScore into display text. CheckStrength adds one point for each rule the
 * password meets and casts the total to the enum. GetScoreText maps that enum value to a label.
 */
using System.Text.RegularExpressions;

namespace ValmeRio.Utilities
{
    /// <summary>
    /// This is a very simple PasswordValidator,  normally we need more algorithm to decide
    /// The strength of a password.
    /// </summary>
    public class PasswordValidator
    {
        /// <summary>
        /// A password shorter than six characters returns Blank at once, and a null password throws
        /// on Length. Any other password scores 1 to 6 points, and the total is then capped at 5.
        /// For example, "Abcdef12" earns points for reaching 6 and 8 characters, for a digit and
        /// for mixed case, which gives 4.
        /// </summary>
        public static PasswordScore CheckStrength(string password)
        {
            int score = 0;

            if (password.Length < 6)
                return PasswordScore.Blank;

            if(password.Length >= 6)
                ++score;
            if (password.Length >= 8)
                ++score;
            if (password.Length >= 12)
                ++score;
            if (Regex.Match(password, @"\d+").Success)
                ++score;
            if (Regex.Match(password, @"[a-z]").Success &&
              Regex.Match(password, @"[A-Z]").Success)
                ++score;
            if (Regex.Match(password, @"[.,!,@,#,$,%,^,&,*,?,_,~,-,£,(,)]").Success)
                ++score;

            if (score > 5)
                score = 5;

            return (PasswordScore)score;
        }

        public static string GetScoreText(PasswordScore score)
        {
            string text = null;

            // A score value that is not listed below leaves text null, so the caller receives
            // null.
            switch(score)
            {
                case PasswordScore.Blank:
                    text = "Blank";
                    break;
                case PasswordScore.VeryWeak:
                    text = "Very Weak";
                    break;
                case PasswordScore.Weak:
                    text = "Weak";
                    break;
                case PasswordScore.Strong:
                    text = "Strong";
                    break;
                case PasswordScore.VeryStrong:
                    text = "Very Strong";
                    break;
                case PasswordScore.Medium:
                    text = "Medium";
                    break;
            }

            return text;
        }
        
    }
}
