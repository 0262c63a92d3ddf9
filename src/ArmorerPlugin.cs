using ArmorerMod.Modules;
using ArmorerMod.Survivors.Armorer;
using BepInEx;
using RoR2.ContentManagement;

namespace ArmorerMod
{
    /// <summary>
    /// The mod's start: the loader creates it, and Awake builds the Armorer and hands its content
    /// to the game when the game collects the mods' content.
    /// </summary>
    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    public class ArmorerPlugin : BaseUnityPlugin
    {
        public const string MODUID = "com.Zendaza.ArmorerMod";
        public const string MODNAME = "ArmorerMod";
        public const string MODVERSION = "1.0.0";

        private void Awake()
        {
            new ArmorerSurvivor().Initialize();
            ContentManager.collectContentPackProviders += addContentPackProvider => addContentPackProvider(new ContentPacks());
        }
    }
}
