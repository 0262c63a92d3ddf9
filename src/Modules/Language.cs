namespace ArmorerMod.Modules
{
    /// <summary>
    /// Adds the mod's text to the game's language.
    /// </summary>
    public static class Language
    {
        public static void Add(string token, string text) => R2API.LanguageAPI.Add(token, text);
    }
}
