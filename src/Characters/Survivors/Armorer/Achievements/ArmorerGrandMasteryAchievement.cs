/*
 * Declares a grand mastery achievement that passes the Armorer body name and a required difficulty
 * coefficient of 3.5 to its mastery base class. Both ids are built from the shared Armorer prefix,
 * so changing that prefix changes both.
 */
using RoR2;
using ArmorerMod.Modules;
using ArmorerMod.Modules.Achievements;
using UnityEngine;
using ArmorerMod.Survivors.Armorer;

namespace ArmorerMod.Characters.Survivors.Armorer.Achievements
{
    //automatically creates language tokens "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(identifier, unlockableIdentifier, null, 10, null)]
    public class ArmorerGrandMasteryAchievement : BaseMasteryAchievement
    {
        public const string identifier = ArmorerSurvivor.Armorer_PREFIX + "grandMasteryAchievement";
        public const string unlockableIdentifier = ArmorerSurvivor.Armorer_PREFIX + "grandMasteryUnlockable";

        public override string RequiredCharacterBody => ArmorerSurvivor.instance.bodyName;
        /// <summary>
        /// Set higher than the plain mastery achievement's 3.
        /// </summary>
        public override float RequiredDifficultyCoefficient => 3.5f;
    }
}
