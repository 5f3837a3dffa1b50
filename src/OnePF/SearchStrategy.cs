/*
 * Enumerates three search strategies with explicit integer values 0, 1 and 2.
 */
namespace OnePF
{
    public enum SearchStrategy
    {
        INSTALLER = 0,
        BEST_FIT = 1,
        INSTALLER_THEN_BEST_FIT = 2
    }
}
