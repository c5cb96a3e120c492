/*
 * Holds compile-time constants identifying the plugin's release, for code that must report or
 * compare version numbers and keys.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const int VersionInt = 2336;
        public const string VersionString = "0.9.20";
        public const string VersionKey = "00920";
        public const int MinGmsCoreVersionCode = 0;
    }
}
