/*
 * Ranks password strength from Blank at 0 up to VeryStrong at 5.
 */
namespace ValmeRio.Utilities
{
    public enum PasswordScore
    {
        Blank = 0,
        VeryWeak = 1,
        Weak = 2,
        Medium = 3,
        Strong = 4,
        VeryStrong = 5
    }
}
