using UnityEngine;

namespace ArmorerMod.Survivors.Armorer
{
    public static class ArmorerAssets
    {
        /// <summary>
        /// The skills borrow the game's effects and load their icons where they are made, so the
        /// bundle holds nothing more to load here.
        /// </summary>
        public static void Init(AssetBundle assetBundle)
        {
        }
    }
}
