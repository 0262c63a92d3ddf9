using RoR2;
using ArmorerMod.Modules;
using ArmorerMod.Modules.Achievements;
using UnityEngine;
using ArmorerMod.Survivors.Armorer;

namespace ArmorerMod.Survivors.Armorer.Achievements
{
    //automatically creates language tokens "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(identifier, unlockableIdentifier, null, 10, null)]
    public class ArmorerMasteryAchievement : BaseMasteryAchievement
    {
        /// <summary>
        /// Both tokens are built from the shared prefix, so changing Armorer_PREFIX changes the
        /// saved achievement and unlockable ids.
        /// </summary>
        public const string identifier = ArmorerSurvivor.Armorer_PREFIX + "masteryAchievement";
        public const string unlockableIdentifier = ArmorerSurvivor.Armorer_PREFIX + "masteryUnlockable";

        public override string RequiredCharacterBody => ArmorerSurvivor.instance.bodyName;
        /// <summary>
        /// Granted for finishing as this body on a difficulty whose coefficient is at least 3.
        /// </summary>
        public override float RequiredDifficultyCoefficient => 3;
    }
}
