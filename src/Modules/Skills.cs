/*
 * Each skill slot is a GenericSkill with its own new, empty SkillFamily that is registered with
 * Content. Variants are appended one at a time, so their order is the order of the calls. The slot
 * has to exist before the Add*Skills helpers run, since those read it back from the SkillLocator.
 * CreateSkillDef copies a SkillDefInfo field by field into a new def and registers it.
 */
using EntityStates;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;

namespace ArmorerMod.Modules
{
    /// <summary>
    /// The skill slots of a body prefab, their families and the skill defs in them.
    /// </summary>
    public static class Skills
    {
        public static void ClearGenericSkills(GameObject bodyPrefab)
        {
            foreach (GenericSkill skill in bodyPrefab.GetComponents<GenericSkill>())
            {
                // DestroyImmediate removes each skill at once, so slots created right after
                // clearing do not sit beside the old ones.
                UnityEngine.Object.DestroyImmediate(skill);
            }
        }

        /// <summary>
        /// The enum name becomes the family name, so SkillSlot.Primary gives "Primary".
        /// </summary>
        public static GenericSkill CreateGenericSkillWithSkillFamily(GameObject targetPrefab, SkillSlot skillSlot, bool hidden = false)
        {
            SkillLocator skillLocator = targetPrefab.GetComponent<SkillLocator>();
            GenericSkill skill = CreateGenericSkillWithSkillFamily(targetPrefab, skillSlot.ToString(), hidden);
            // Any other slot value still creates the skill, but the locator is left unchanged.
            switch (skillSlot)
            {
                case SkillSlot.Primary: skillLocator.primary = skill; break;
                case SkillSlot.Secondary: skillLocator.secondary = skill; break;
                case SkillSlot.Utility: skillLocator.utility = skill; break;
                case SkillSlot.Special: skillLocator.special = skill; break;
            }
            return skill;
        }

        public static GenericSkill CreateGenericSkillWithSkillFamily(GameObject targetPrefab, string familyName, bool hidden = false)
        {
            GenericSkill skill = targetPrefab.AddComponent<GenericSkill>();
            skill.skillName = familyName;
            skill.hideInCharacterSelect = hidden;

            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // For example, a prefab named "B" and "Primary" give "BPrimaryFamily".
            skillFamily.name = targetPrefab.name + familyName + "Family";
            // The variants start as an empty array, not null, so the first Resize grows it from
            // length 0.
            skillFamily.variants = new SkillFamily.Variant[0];
            skill.skillFamily = skillFamily;

            Content.AddSkillFamily(skillFamily);
            return skill;
        }

        /// <summary>
        /// The defs become variants in argument order, with no unlockable.
        /// </summary>
        public static void AddSkillsToFamily(SkillFamily skillFamily, params SkillDef[] skillDefs)
        {
            foreach (SkillDef skillDef in skillDefs)
            {
                AddSkillToFamily(skillFamily, skillDef, null);
            }
        }

        private static void AddSkillToFamily(SkillFamily skillFamily, SkillDef skillDef, UnlockableDef unlockableDef)
        {
            // Resize copies the existing entries into an array one longer. For example, with 2
            // variants the new one lands at index 2.
            Array.Resize(ref skillFamily.variants, skillFamily.variants.Length + 1);
            skillFamily.variants[skillFamily.variants.Length - 1] = new SkillFamily.Variant
            {
                skillDef = skillDef,
                unlockableDef = unlockableDef
            };
        }

        /// <summary>
        /// These throw if the matching slot has not been created yet, because the locator's slot is
        /// still null.
        /// </summary>
        public static void AddPrimarySkills(GameObject targetPrefab, params SkillDef[] skillDefs) => AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().primary.skillFamily, skillDefs);
        public static void AddSecondarySkills(GameObject targetPrefab, params SkillDef[] skillDefs) => AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().secondary.skillFamily, skillDefs);
        public static void AddUtilitySkills(GameObject targetPrefab, params SkillDef[] skillDefs) => AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().utility.skillFamily, skillDefs);
        public static void AddSpecialSkills(GameObject targetPrefab, params SkillDef[] skillDefs) => AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().special.skillFamily, skillDefs);

        /// <summary>
        /// A special variant that stays locked until the unlockable is earned.
        /// </summary>
        public static void AddUnlockableSpecialSkill(GameObject targetPrefab, SkillDef skillDef, UnlockableDef unlockableDef)
        {
            // This works the same way as AddSpecialSkills but keeps the unlockable on the variant.
            AddSkillToFamily(targetPrefab.GetComponent<SkillLocator>().special.skillFamily, skillDef, unlockableDef);
        }

        public static SkillDef CreateSkillDef(SkillDefInfo skillDefInfo) => CreateSkillDef<SkillDef>(skillDefInfo);

        public static T CreateSkillDef<T>(SkillDefInfo skillDefInfo) where T : SkillDef
        {
            // T lets callers create a subclass of SkillDef with the same fields filled in.
            T skillDef = ScriptableObject.CreateInstance<T>();

            skillDef.skillName = skillDefInfo.skillName;
            // The asset name and the skill name are the same.
            skillDef.name = skillDefInfo.skillName;
            skillDef.skillNameToken = skillDefInfo.skillNameToken;
            skillDef.skillDescriptionToken = skillDefInfo.skillDescriptionToken;
            skillDef.icon = skillDefInfo.skillIcon;
            skillDef.keywordTokens = skillDefInfo.keywordTokens;

            skillDef.activationState = skillDefInfo.activationState;
            skillDef.activationStateMachineName = skillDefInfo.activationStateMachineName;
            skillDef.interruptPriority = skillDefInfo.interruptPriority;

            skillDef.baseRechargeInterval = skillDefInfo.baseRechargeInterval;
            skillDef.baseMaxStock = skillDefInfo.baseMaxStock;
            skillDef.rechargeStock = skillDefInfo.rechargeStock;
            skillDef.requiredStock = skillDefInfo.requiredStock;
            skillDef.stockToConsume = skillDefInfo.stockToConsume;

            skillDef.resetCooldownTimerOnUse = skillDefInfo.resetCooldownTimerOnUse;
            skillDef.fullRestockOnAssign = skillDefInfo.fullRestockOnAssign;
            skillDef.dontAllowPastMaxStocks = skillDefInfo.dontAllowPastMaxStocks;
            skillDef.mustKeyPress = skillDefInfo.mustKeyPress;
            skillDef.beginSkillCooldownOnSkillEnd = skillDefInfo.beginSkillCooldownOnSkillEnd;

            skillDef.isCombatSkill = skillDefInfo.isCombatSkill;
            skillDef.canceledFromSprinting = skillDefInfo.canceledFromSprinting;
            skillDef.cancelSprintingOnActivation = skillDefInfo.cancelSprintingOnActivation;
            skillDef.forceSprintDuringState = skillDefInfo.forceSprintDuringState;

            // Every def created here is added to the content pack.
            Content.AddSkillDef(skillDef);
            return skillDef;
        }
    }

    /// <summary>
    /// What a skill def is made from. Unset fields keep a one-charge skill with no cooldown.
    /// </summary>
    public class SkillDefInfo
    {
        public string skillName;
        public string skillNameToken;
        public string skillDescriptionToken;
        /// <summary>
        /// Keyword tokens default to an empty array, not null.
        /// </summary>
        public string[] keywordTokens = new string[0];
        public Sprite skillIcon;

        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public InterruptPriority interruptPriority;

        public float baseRechargeInterval;
        /// <summary>
        /// Stock defaults: one charge, one charge per recharge, one required and one spent per use.
        /// </summary>
        public int baseMaxStock = 1;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public int stockToConsume = 1;

        public bool resetCooldownTimerOnUse;
        /// <summary>
        /// Together with a 0 recharge interval, these defaults make a skill that fires and refills
        /// at once.
        /// </summary>
        public bool fullRestockOnAssign = true;
        public bool dontAllowPastMaxStocks;
        public bool mustKeyPress;
        public bool beginSkillCooldownOnSkillEnd;

        public bool isCombatSkill = true;
        public bool canceledFromSprinting;
        public bool cancelSprintingOnActivation = true;
        public bool forceSprintDuringState;

        /// <summary>
        /// The empty constructor allows an object initializer that sets only the fields it needs.
        /// </summary>
        public SkillDefInfo() { }

        /// <summary>
        /// An agile skill can be used while sprinting without stopping it.
        /// </summary>
        public SkillDefInfo(string skillName, string skillNameToken, string skillDescriptionToken, Sprite skillIcon,
            SerializableEntityStateType activationState, string activationStateMachineName, bool agile)
        {
            this.skillName = skillName;
            this.skillNameToken = skillNameToken;
            this.skillDescriptionToken = skillDescriptionToken;
            this.skillIcon = skillIcon;
            this.activationState = activationState;
            this.activationStateMachineName = activationStateMachineName;
            // An agile skill keeps the sprint going, while a non-agile one stops it.
            cancelSprintingOnActivation = !agile;
            // An agile skill gets only the agile keyword, and a non-agile skill keeps the empty
            // default.
            if (agile) keywordTokens = new string[] { "KEYWORD_AGILE" };
        }
    }
}
