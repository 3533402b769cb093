/*
 * Holds the game's name string and returns the base server address: the staging one in debug
 * builds and the release one otherwise.
 */
namespace Gameplay
{
    public static class MosquitoHolocaustConnectionInfo
    {
        public static string GAME_NAME = "mosquito.holocaust";

        public static string GetHomeURL()
        {
            string URL_HOME_STAGING = "http://staging.game-server.example/";
            string URL_HOME_RELEASE = "http://release.game-server.example/";

            return UnityEngine.Debug.isDebugBuild ? URL_HOME_STAGING : URL_HOME_RELEASE;
        }
    }
}
