namespace ArmorerMod.Modules
{
    /// <summary>
    /// Shared text pieces and the tokens the game gives a registered achievement.
    /// </summary>
    public static class Tokens
    {
        public const string agilePrefix = "<style=cIsUtility>Agile.</style> ";

        public static string GetAchievementNameToken(string identifier) => $"ACHIEVEMENT_{identifier.ToUpperInvariant()}_NAME";

        public static string GetAchievementDescriptionToken(string identifier) => $"ACHIEVEMENT_{identifier.ToUpperInvariant()}_DESCRIPTION";
    }
}
