using ArmorerMod.Modules;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;

namespace ArmorerMod.Survivors.Armorer
{
    /// <summary>
    /// The master the game uses when an AI plays the Armorer. Its drivers are tried in order:
    /// the special when the target is inside the nova, the cannon, the dash, then the blaster.
    /// </summary>
    public static class ArmorerAI
    {
        public static void Init(GameObject bodyPrefab, string masterName)
        {
            GameObject master = new GameObject(masterName);
            master.AddComponent<CharacterMaster>().bodyPrefab = bodyPrefab;
            master.AddComponent<BaseAI>();

            AddSkillDriver(master, "UseSpecial", SkillSlot.Special, 0f, 20f);
            AddSkillDriver(master, "UseSecondary", SkillSlot.Secondary, 0f, 60f);
            AddSkillDriver(master, "UseUtility", SkillSlot.Utility, 0f, 25f);
            AddSkillDriver(master, "UsePrimary", SkillSlot.Primary, 0f, 96f);

            Content.AddMasterPrefab(master);
        }

        private static void AddSkillDriver(GameObject master, string customName, SkillSlot skillSlot, float minDistance, float maxDistance)
        {
            AISkillDriver skillDriver = master.AddComponent<AISkillDriver>();
            skillDriver.customName = customName;
            skillDriver.skillSlot = skillSlot;
            skillDriver.minDistance = minDistance;
            skillDriver.maxDistance = maxDistance;
            skillDriver.aimType = AISkillDriver.AimType.AtCurrentEnemy;
        }
    }
}
