/*
 * Six map difficulty tiers, declared in ascending order with underlying values 0 to 5.
 */
namespace MiveVex.Pool
{
    public enum SRunMapDifficulty
    {
        SUPER_EASY, EASY, NORMAL, HARD, HARDCORE, INFINITY_AFTER_HARDCORE
    }
}
