// Stand-in for the studio's TeltavelGameSDK (its store front), which nothing serves.
// It answers whether the full game is owned, and it answers "not owned": only a test's own call
// to SetOwnedForTest changes that. No file, argument or setting of the program unlocks the game.
namespace TeltavelGameSDK
{
    public static class Store
    {
        static bool fullGameOwned;

        public static bool IsFullGameOwned()
        {
            return fullGameOwned;
        }

        public static void SetOwnedForTest(bool owned)
        {
            fullGameOwned = owned;
        }
    }
}
