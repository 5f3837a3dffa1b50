/*
 * Enumerates three verify modes with explicit integer values 0, 1 and 2.
 */
namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING = 0,
        VERIFY_SKIP = 1,
        VERIFY_ONLY_KNOWN = 2
    }
}
