/*
 * Grants the Armorer's alternate special unlock from heal events. The handler listens to
 * HealPulse.onHeal only while the body requirement for ArmorerBody is met, and stops listening
 * when that requirement breaks. On each heal it grants the achievement if the shared healAmount is
 * at least 2.
 */
using RoR2;
using RoR2.Achievements;
using ArmorerMod.Modules;
using ArmorerMod.Modules.Achievements;
using UnityEngine;
using ArmorerMod.Survivors.Armorer;
using ArmorerMod.Survivors.Armorer.SkillStates;

namespace ArmorerMod.Characters.Survivors.Armorer.Achievements
{
    //automatically creates language tokens "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(identifier, unlockableIdentifier, null, 10, null)]
    public class AlternateSpecialAchievement : BaseAchievement
    {
        public const string identifier = ArmorerSurvivor.Armorer_PREFIX + "healingAchievement";
        public const string unlockableIdentifier = ArmorerSurvivor.Armorer_PREFIX + "altSpecialUnlockable";

        private static readonly int requirement = 2;

        public override RoR2.BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("ArmorerBody");
        }
            
        public override void OnBodyRequirementMet()
        {
            base.OnBodyRequirementMet();
            // Subscribing here and unsubscribing in OnBodyRequirementBroken keeps heals from
            // counting while another body is in use.
            HealPulse.onHeal += OnHeal;
        }

        public override void OnBodyRequirementBroken()
        {
            HealPulse.onHeal -= OnHeal;
            base.OnBodyRequirementBroken();
        }
            
        private void OnHeal(HealPulse state)
        {
            // The HealPulse argument is ignored. Only the shared static healAmount, read at the
            // moment of the heal, decides the grant.
            if (ArmorerStaticValues.healAmount >= requirement)
                Grant();
        }
    }
    
}
