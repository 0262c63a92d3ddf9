// Stand-in for the game's (RoR2) skills: definitions, families with their variants, the body's
// skill slots, and the skill that starts its state on the named state machine.
using EntityStates;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public enum SkillSlot { None = -1, Primary, Secondary, Utility, Special }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;

        public GenericSkill GetSkill(SkillSlot skillSlot) =>
            skillSlot == SkillSlot.Primary ? primary : skillSlot == SkillSlot.Secondary ? secondary : skillSlot == SkillSlot.Utility ? utility : skillSlot == SkillSlot.Special ? special : null;
    }

    public class GenericSkill : MonoBehaviour
    {
        public string skillName;
        public bool hideInCharacterSelect;
        public SkillFamily skillFamily;
        public SkillDef skillDef { get; private set; }
        public int stock;
        private float rechargeStopwatch;

        private void Awake()
        {
            // In this stub a skill with a family always starts on the family's first variant. The
            // game takes the variant from the player's loadout.
            if (skillFamily) SetBaseSkill(skillFamily.variants[0].skillDef);
        }

        /// <summary>The variant the loadout picks.</summary>
        public void SetBaseSkill(SkillDef newSkillDef)
        {
            skillDef = newSkillDef;
            stock = skillDef.baseMaxStock;
        }

        private void FixedUpdate()
        {
            if (!skillDef || stock >= skillDef.baseMaxStock || (rechargeStopwatch += Time.fixedDeltaTime) < skillDef.baseRechargeInterval) return;
            stock += skillDef.rechargeStock;
            rechargeStopwatch = 0f;
        }

        /// <summary>Starts the skill's state on its machine, when the stock and the machine's
        /// current state allow it.</summary>
        public bool ExecuteIfReady()
        {
            EntityStateMachine machine = EntityStateMachine.FindByCustomName(gameObject, skillDef.activationStateMachineName);
            if (stock < skillDef.requiredStock || !machine || !machine.CanInterruptState(skillDef.interruptPriority)) return false;
            stock -= skillDef.stockToConsume;
            machine.SetInterruptState(EntityStateCatalog.InstantiateState(skillDef.activationState), skillDef.interruptPriority);
            return true;
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillName, skillNameToken, skillDescriptionToken, activationStateMachineName;
        public string[] keywordTokens;
        public Sprite icon;
        public SerializableEntityStateType activationState;
        public InterruptPriority interruptPriority;
        public float baseRechargeInterval;
        public int baseMaxStock, rechargeStock, requiredStock, stockToConsume;
        public bool resetCooldownTimerOnUse, fullRestockOnAssign, dontAllowPastMaxStocks, beginSkillCooldownOnSkillEnd, mustKeyPress,
            isCombatSkill, canceledFromSprinting, cancelSprintingOnActivation, forceSprintDuringState;
    }

    public class SteppedSkillDef : SkillDef
    {
        public int stepCount;
        public float stepGraceDuration;
    }

    public class SkillFamily : ScriptableObject
    {
        public Variant[] variants;

        public struct Variant
        {
            public SkillDef skillDef;
            public UnlockableDef unlockableDef;
        }
    }
}
