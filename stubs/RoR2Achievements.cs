// Stand-in for the game's (RoR2) achievements and runs: achievements registered from
// [RegisterAchievement], installed for a local user and told when the user's body meets their
// requirement; Grant puts the reward unlockable on the user's profile; a run ends in a win or a
// loss at its difficulty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2.Achievements;
using UnityEngine;

namespace RoR2
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAchievementAttribute : Attribute
    {
        public readonly string identifier, unlockableRewardIdentifier;

        /// <summary>
        /// Keeps only the identifier and reward; the prerequisite, lunar coin reward and server
        /// tracker type are dropped, where the game records them on the achievement.
        /// </summary>
        public RegisterAchievementAttribute(string identifier, string unlockableRewardIdentifier, string prerequisiteAchievementIdentifier, uint lunarCoinReward, Type serverTrackerType = null)
        {
            this.identifier = identifier;
            this.unlockableRewardIdentifier = unlockableRewardIdentifier;
        }
    }

    public class AchievementDef
    {
        public string identifier, unlockableRewardIdentifier, nameToken, descriptionToken;
        public Type type;
    }

    public static class AchievementManager
    {
        internal static readonly List<AchievementDef> achievementDefs = new List<AchievementDef>();

        public static AchievementDef GetAchievementDef(string identifier) => achievementDefs.Find(d => d.identifier == identifier);

        internal static void Register(IEnumerable<Assembly> assemblies)
        {
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                var attribute = type.GetCustomAttribute<RegisterAchievementAttribute>();
                if (attribute == null) continue;
                string token = "ACHIEVEMENT_" + attribute.identifier.ToUpperInvariant();
                achievementDefs.Add(new AchievementDef
                {
                    identifier = attribute.identifier,
                    unlockableRewardIdentifier = attribute.unlockableRewardIdentifier,
                    nameToken = token + "_NAME",
                    descriptionToken = token + "_DESCRIPTION",
                    type = type
                });
            }
        }
    }

    public class UserProfile
    {
        private readonly HashSet<string> achievements = new HashSet<string>(), unlockables = new HashSet<string>();

        public bool HasAchievement(string identifier) => achievements.Contains(identifier);
        public bool HasUnlockable(UnlockableDef unlockableDef) => unlockables.Contains(unlockableDef.cachedName);

        internal void AddAchievement(AchievementDef achievementDef)
        {
            if (achievements.Add(achievementDef.identifier)) unlockables.Add(achievementDef.unlockableRewardIdentifier);
        }
    }

    /// <summary>A player at this machine, with every registered achievement installed.</summary>
    public class LocalUser
    {
        public readonly UserProfile userProfile = new UserProfile();
        private readonly List<BaseAchievement> achievements;
        private CharacterBody body;

        public LocalUser()
        {
            // Installs every registered achievement, earned or not; the game installs only
            // achievements the profile has not yet earned.
            achievements = AchievementManager.achievementDefs.Select(def =>
            {
                var achievement = (BaseAchievement)Activator.CreateInstance(def.type);
                achievement.localUser = this;
                achievement.achievementDef = def;
                return achievement;
            }).ToList();
        }

        public CharacterBody cachedBody
        {
            get => body;
            set
            {
                body = value;
                foreach (BaseAchievement achievement in achievements) achievement.UpdateBodyRequirement();
            }
        }
    }

    public class DifficultyDef
    {
        public float scalingValue;
    }

    public class GameEndingDef : ScriptableObject
    {
        public bool isWin;
    }

    public class RunReport
    {
        public GameEndingDef gameEnding;
    }

    public class Run
    {
        public static event Action<Run, RunReport> onClientGameOverGlobal;
        public DifficultyDef selectedDifficultyDef;

        public void BeginGameOver(GameEndingDef gameEndingDef) => onClientGameOverGlobal?.Invoke(this, new RunReport { gameEnding = gameEndingDef });
    }
}

namespace RoR2.Achievements
{
    public abstract class BaseAchievement
    {
        public LocalUser localUser;
        public AchievementDef achievementDef;
        private bool meetsBodyRequirement;

        public virtual BodyIndex LookUpRequiredBodyIndex() => BodyIndex.None;
        public virtual void OnBodyRequirementMet() { }
        public virtual void OnBodyRequirementBroken() { }
        public void Grant() => localUser.userProfile.AddAchievement(achievementDef);

        internal void UpdateBodyRequirement()
        {
            bool meets = localUser.cachedBody && localUser.cachedBody.bodyIndex == LookUpRequiredBodyIndex();
            if (meets == meetsBodyRequirement) return;
            meetsBodyRequirement = meets;
            if (meets) OnBodyRequirementMet();
            else OnBodyRequirementBroken();
        }
    }
}
