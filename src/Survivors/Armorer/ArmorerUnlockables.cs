/*
 * Creates the Armorer's unlockable definitions through the content module. Each is named with an
 * achievement name token that ArmorerTokens registers and gets an icon sprite from the survivor's
 * asset bundle. Init reads CharacterBase<ArmorerSurvivor>.instance, so it must run after that
 * instance exists and its bundle is loaded.
 */
using ArmorerMod.Modules.Characters;
using RoR2;
using UnityEngine;
using ArmorerMod.Modules;

namespace ArmorerMod.Survivors.Armorer
{

    public static class ArmorerUnlockables
    {
        /// <summary>
        /// Init does not assign this field, so it keeps its null initial value.
        /// </summary>
        public static UnlockableDef characterUnlockableDef = null;
        public static UnlockableDef masterySkinUnlockableDef = null;
        public static UnlockableDef grandMasterySkinUnlockableDef = null;
        public static UnlockableDef altSpecialUnlockableDef = null;

        public static void Init()
        {
            // The token strings passed here must match the keys ArmorerTokens builds from its
            // prefix, or the unlockable shows an unregistered token.
            masterySkinUnlockableDef = Content.CreateAndAddUnlockableDef("Zendaza_Armorer_masteryUnlockable",
                Modules.Tokens.GetAchievementNameToken("Zendaza_Armorer_masteryAchievement"),
                CharacterBase<ArmorerSurvivor>.instance.assetBundle.LoadAsset<Sprite>("texMasteryAchievement"));

            grandMasterySkinUnlockableDef = Content.CreateAndAddUnlockableDef("Zendaza_Armorer_grandMasteryUnlockable",
                Modules.Tokens.GetAchievementNameToken("Zendaza_Armorer_grandMasteryAchievement"),
                CharacterBase<ArmorerSurvivor>.instance.assetBundle.LoadAsset<Sprite>("texGrandMasterySkin"));

            // This unlockable takes its name token from the healing achievement and its icon from
            // a separate sprite asset.
            altSpecialUnlockableDef = Content.CreateAndAddUnlockableDef("Zendaza_Armorer_altSpecialUnlockable",
                Modules.Tokens.GetAchievementNameToken("Zendaza_Armorer_healingAchievement"),
                CharacterBase<ArmorerSurvivor>.instance.assetBundle.LoadAsset<Sprite>("MachineVirusIcon"));

        }

        
    }
}
