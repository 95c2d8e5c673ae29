namespace CyneVik.DB
{
    /// <summary>
    /// The developer cheat flag; off in this build, with no way to switch it on.
    /// </summary>
    public static class Godmode
    {
        public static bool AmIGod()
        {
            return false;
        }
    }
}
