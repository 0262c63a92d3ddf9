/*
 * Checks the Armorer's achievements by staging run endings and heals. Play ties a new LocalUser to
 * a body, then ends a Run with the given difficulty scaling as a win or a loss. It detaches the
 * body and returns that user's profile, and Masteries reads the two mastery skin unlocks from it.
 * HealWith runs the special skill on an Armorer with a chosen base armor, then lands a 150 hit, to
 * see whether the alternate special unlocks. The last test resolves each achievement's name and
 * description tokens through LanguageTable.
 */
using ArmorerMod.Characters.Survivors.Armorer.Achievements;
using ArmorerMod.Survivors.Armorer;
using ArmorerMod.Survivors.Armorer.Achievements;
using ArmorerMod.Survivors.Armorer.SkillStates;
using RoR2;
using UnityEngine;
using Xunit;

namespace ArmorerMod.Tests
{
    public class AchievementTests : GameTest
    {
        private static UserProfile Play(CharacterBody body, float difficulty, bool win)
        {
            var user = new LocalUser { cachedBody = body };
            new Run { selectedDifficultyDef = new DifficultyDef { scalingValue = difficulty } }.BeginGameOver(new GameEndingDef { isWin = win });
            user.cachedBody = null;
            return user.userProfile;
        }

        private static (bool, bool) Masteries(UserProfile profile) =>
            (profile.HasUnlockable(ArmorerUnlockables.masterySkinUnlockableDef), profile.HasUnlockable(ArmorerUnlockables.grandMasterySkinUnlockableDef));

        [Fact]
        public void MasteriesNeedAWinAsTheArmorerAtTheirDifficulty()
        {
            CharacterBody armorer = SpawnArmorer();
            CharacterBody other = SpawnPlain(TeamIndex.Player, new Vector3(100f, 0f, 0f));

            // Scaling 3 unlocks only the mastery skin, and 3.5 unlocks both. A loss at 3.5 unlocks
            // neither, and so does a win whose body is not the Armorer.
            UserProfile monsoon = Play(armorer, 3f, true);
            Assert.Equal((true, false), Masteries(monsoon));
            Assert.True(monsoon.HasAchievement(ArmorerMasteryAchievement.identifier));
            Assert.Equal((true, true), Masteries(Play(armorer, 3.5f, true)));
            Assert.Equal((false, false), Masteries(Play(armorer, 3.5f, false)));
            Assert.Equal((false, false), Masteries(Play(other, 3.5f, true)));
        }

        [Fact]
        public void RepairExpertNeedsAHealPulseWorthTwiceTheHealth()
        {
            // Both calls use the same 150 hit: armor 100 gives no unlock and armor 200 does.
            // HealPulse.healingAchievement is a static flag, read right after each call, so it
            // reads false and then true.
            Assert.False(HealWith(100f).HasUnlockable(ArmorerUnlockables.altSpecialUnlockableDef));
            Assert.False(HealPulse.healingAchievement);
            Assert.True(HealWith(200f).HasUnlockable(ArmorerUnlockables.altSpecialUnlockableDef));
            Assert.True(HealPulse.healingAchievement);
        }

        private UserProfile HealWith(float armor)
        {
            CharacterBody armorer = SpawnArmorer();
            // Each call places its Armorer at its own x: 1000 for armor 100, 2000 for armor 200.
            armorer.transform.position = new Vector3(armor * 10f, 0f, 0f);
            armorer.baseArmor = armor;
            armorer.RecalculateStats();
            var user = new LocalUser { cachedBody = armorer };

            armorer.skillLocator.special.ExecuteIfReady();
            Step();
            Hit(armorer, 150f);
            Step();
            user.cachedBody = null;
            return user.userProfile;
        }

        [Theory]
        [InlineData(ArmorerMasteryAchievement.identifier, "Armorer: Mastery", "As Armorer, beat the game or obliterate on Monsoon.")]
        [InlineData(ArmorerGrandMasteryAchievement.identifier, "Armorer: Grand Mastery", "As Armorer, beat the game or obliterate on Typhoon")]
        [InlineData(AlternateSpecialAchievement.identifier, "Armorer: Repair Expert", "As Armorer, use Alloyed Bulwark's damage absorption to heal at least 200% of your health.")]
        public void AchievementTextsComeFromTheArmorerTokens(string identifier, string name, string description)
        {
            AchievementDef achievementDef = AchievementManager.GetAchievementDef(identifier);
            Assert.Equal((name, description), (LanguageTable.GetString(achievementDef.nameToken), LanguageTable.GetString(achievementDef.descriptionToken)));
        }
    }
}
