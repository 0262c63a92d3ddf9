namespace ArmorerMod.Survivors.Armorer
{
    public static class ArmorerConfig
    {
        /// <summary>
        /// No setting of the Armorer is read anywhere, so none is bound.
        /// </summary>
        public static void Init()
        {
        }
    }
}
