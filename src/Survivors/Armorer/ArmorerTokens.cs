/*
 * Registers every display string the Armorer needs: name, description, subtitle, lore, endings,
 * skill names and descriptions, and achievement texts. All keys share one prefix. The achievement
 * keys go through the Tokens helpers, so the unlockables file must build its keys from the same
 * strings to resolve to these texts. Skill descriptions print float literals into rich-text style
 * tags. The skill states compute their damage separately, so these numbers are fixed text.
 */
using ArmorerMod.Modules;
using ArmorerMod.Survivors.Armorer.Components;
using ArmorerMod.Survivors.Armorer.SkillStates;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ArmorerMod.Survivors.Armorer
{
    /// <summary>
    /// Registers every display string under the "Zendaza_Armorer_" prefix, which the other files
    /// repeat when they look tokens up.
    /// </summary>
    public static class ArmorerTokens
    {
        public static void Init()
        {
            AddArmorerTokens();
        }

        public static void AddArmorerTokens()
        {
            // Each key below is this prefix plus a suffix, so "NAME" becomes
            // "Zendaza_Armorer_NAME". Changing the prefix here without changing the other lookups
            // would leave those lookups unmatched.
            string prefix = "Zendaza_Armorer_";

            string desc = "Armorer is a skilled fighter who makes use of a wide arsenal of weaponry to take down their foes.";
            // Two NewLines in a row leave a blank line in the displayed text. Every hint below
            // ends the same way, so the entries show up as separate paragraphs.
            desc += "<color=#CCD3E0>" + System.Environment.NewLine + System.Environment.NewLine;
            desc += "< ! > Metal Blaster is a good source of consistent ranged damage and Heavy Metal stacks." + System.Environment.NewLine + System.Environment.NewLine;
            desc += "< ! > Frag Cannon is a powerful offensive skill, with its piercing and high damage." + System.Environment.NewLine + System.Environment.NewLine;
            desc += "< ! > Scrap Thruster gives significant horizontal movement paired with a large area of effect." + System.Environment.NewLine + System.Environment.NewLine;
            desc += "< ! > Alloyed Bulwark can be used to quickly save yourself, or as a buffer." + System.Environment.NewLine + System.Environment.NewLine;

            string outroFlavor = "..and so he left, searching for a new identity.";
            string outroFailure = "..and so he vanished, forever a blank slate.";

            Language.Add(prefix + "NAME", "Armorer");
            Language.Add(prefix + "DESCRIPTION", desc);
            Language.Add(prefix + "SUBTITLE", "Resourceful Tinkerer");
            // The lore text uses \r\n pairs for its own line breaks, separately from the
            // Environment.NewLine used in the description.
            Language.Add(prefix + "LORE", "Transcribed recording recovered from a recon squad: \r\n\r\n#1 “Keep up, we’ve almost lost it, I’m pretty sure I damaged it a bit” \r\n\r\n#2 “I’m trying, I’m just...really tired” \r\n\r\n#3 “What even was that thing...it almost looked like one of those crazy birds...” \r\n\r\n#1 “What? No way. That thing was a walking hunk of metal, must’ve been some kind of malfunctioning machine” \r\n\r\n#3 “I’m telling you, there was a bird under all the machinery!” \r\n\r\n#1 “Yeah, sure, let’s just keep going” \r\n\r\nLoud thud is heard \r\n\r\n#3 “Crap, Calem just fell over...” \r\n\r\n#1 “Well get him back up, we have to move!” \r\n\r\n#3 “He’s not getting up; there’s some weird metal crusted over half his suit!” \r\n\r\nLoud metal scraping is heard in the distance, followed by a growing hum \r\n\r\n#1 “Shit” \r\n\r\nEnd of recording ");
            Language.Add(prefix + "OUTRO_FLAVOR", outroFlavor);
            Language.Add(prefix + "OUTRO_FAILURE", outroFailure);

            // These two keys map to display text identical to their suffix.
            Language.Add(prefix + "Phoenix", "Phoenix");
            Language.Add(prefix + "Quetzalcoatl", "Quetzalcoatl");

            #region Skins

            #endregion Skins

            #region Passive
            Language.Add(prefix + "PASSIVE_NAME", "Heavy Metal");
            Language.Add(prefix + "PASSIVE_DESCRIPTION", "Armorer's attacks apply stacks of Heavy Metal to enemies, reducing their damage and movement speed. When taking damage, gain stacks of Bulk Up, increasing your armor and attack speed.");
            #endregion

            #region Primary
            Language.Add(prefix + "PRIMARY_BLASTER_NAME", "Metal Blaster");
            // Tokens.agilePrefix is placed before the text. Interpolating 150f and 75f prints
            // "150" and "75", so the shown percentages do not change if the Blaster coefficient
            // changes.
            Language.Add(prefix + "PRIMARY_BLASTER_DESCRIPTION", Tokens.agilePrefix + $"Shoot projectile for <style=cIsDamage>{150f}% damage</style>, which explodes for <style=cIsDamage>{75f}% damage</style>.");
            #endregion

            #region Secondary
            Language.Add(prefix + "SECONDARY_GUN_NAME", "Frag Cannon");
            // The 500 shown here is a literal and is not read from laserDamageCoefficient, which
            // the cannon state uses for its real damage.
            Language.Add(prefix + "SECONDARY_GUN_DESCRIPTION", $"Fire a piercing laser for <style=cIsDamage>{500f}% damage</style>. Consume stacks of Bulk Up to fire additional beams.");
            #endregion

            #region Utility
            Language.Add(prefix + "UTILITY_ROLL_NAME", "Scrap Thruster");
            Language.Add(prefix + "UTILITY_ROLL_DESCRIPTION", $"Fly forward with unstable engines, shrapnel flies off around you for <style=cIsDamage>{600f}% damage</style>.");
            #endregion

            #region Special
            Language.Add(prefix + "SPECIAL_BOMB_NAME", "Alloyed Bulwark");
            // The 300 here is likewise a literal and does not follow pulseDamageCoefficient, which
            // the pulse state uses for its exit blast.
            Language.Add(prefix + "SPECIAL_BOMB_DESCRIPTION", $"Release a burst of energy dealing damage <style=cIsDamage>{300f}% damage</style>. If you are hit for significant damage shortly after releasing energy, gain max Bulk Up and heal all nearby allies.");
            Language.Add(prefix + "SPECIAL_VIRUS_NAME", "Machine Curse");
            Language.Add(prefix + "SPECIAL_VIRUS_DESCRIPTION", "Send out a wave of nanobots, which give barrier and a damage boost to nearby allies, and detonates Heavy Metal on nearby enemies, dealing damage for each one, and additionally applying Anti Healing to weakened targets");

            #endregion

            #region Achievements
            

            // The key is built from prefix + "masteryAchievement", which matches the string
            // ArmorerUnlockables passes to GetAchievementNameToken for the mastery skin
            // unlockable.
            Language.Add(Tokens.GetAchievementNameToken(prefix + "masteryAchievement"), "Armorer: Mastery");
            Language.Add(Tokens.GetAchievementDescriptionToken(prefix + "masteryAchievement"), "As Armorer, beat the game or obliterate on Monsoon.");        
            

            Language.Add(Tokens.GetAchievementNameToken(prefix + "grandMasteryAchievement"), "Armorer: Grand Mastery");
            Language.Add(Tokens.GetAchievementDescriptionToken(prefix + "grandMasteryAchievement"), "As Armorer, beat the game or obliterate on Typhoon");

            // The healing achievement name also serves as the name token of the alternate special
            // unlockable in ArmorerUnlockables.
            Language.Add(Tokens.GetAchievementNameToken(prefix + "healingAchievement"), "Armorer: Repair Expert");
            Language.Add(Tokens.GetAchievementDescriptionToken(prefix + "healingAchievement"), "As Armorer, use Alloyed Bulwark's damage absorption to heal at least 200% of your health.");


            #endregion Achievements
        }
    }
}
