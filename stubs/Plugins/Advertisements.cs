// Stand-in for Unity Ads (UnityEngine.Advertisements): only the result enum the game switches on.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
