// Stand-in for the game's (RoR2) characters: bodies with stats and buffs, health with armor and
// barrier, teams, the motor, input, direction and model components, and the hurt reaction.
// Animation and cameras do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using R2API;
using UnityEngine;

namespace RoR2
{
    public enum TeamIndex : sbyte { None = -1, Neutral, Player, Monster }
    public enum BodyIndex { None = -1 }
    public enum BuffIndex { None = -1 }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex;
        public static TeamIndex GetObjectTeam(GameObject gameObject) => gameObject.GetComponent<TeamComponent>()?.teamIndex ?? TeamIndex.None;
    }

    public class TeamFilter : MonoBehaviour { }

    public class CharacterBody : MonoBehaviour
    {
        private static readonly System.Random random = new System.Random();
        public BodyIndex bodyIndex = BodyIndex.None;
        public string baseNameToken, subtitleNameToken;
        public Texture portraitIcon;
        public Color bodyColor;
        public GameObject defaultCrosshairPrefab, preferredPodPrefab;
        public float baseMaxHealth = 100f, baseRegen, baseArmor, baseDamage = 12f, levelDamage, baseAttackSpeed = 1f, baseMoveSpeed = 7f, baseCrit;
        public int baseJumpCount = 1;
        public float maxHealth, armor, damage, attackSpeed, moveSpeed, crit;
        private Dictionary<BuffIndex, int> buffs;
        private List<TimedBuff> timedBuffs;
        private bool statsDirty;

        private class TimedBuff { public BuffIndex buffIndex; public float timer; }

        /// <summary>The bodies of the live world.</summary>
        public static IEnumerable<CharacterBody> readOnlyInstancesList =>
            GameObject.live.Select(g => g.GetComponent<CharacterBody>()).Where(b => b).ToList();

        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        public ModelLocator modelLocator => GetComponent<ModelLocator>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();

        private void Awake()
        {
            buffs = new Dictionary<BuffIndex, int>();
            timedBuffs = new List<TimedBuff>();
        }

        private void Start()
        {
            RecalculateStats();
            healthComponent.health = maxHealth;
        }

        private void FixedUpdate()
        {
            foreach (TimedBuff timedBuff in timedBuffs.ToArray())
            {
                if ((timedBuff.timer -= Time.fixedDeltaTime) > 0f) continue;
                timedBuffs.Remove(timedBuff);
                SetBuffCount(timedBuff.buffIndex, GetBuffCount(timedBuff.buffIndex) - 1);
            }
            if (statsDirty) RecalculateStats();
        }

        /// <summary>Runs through the hooks on it; the original reads RecalculateStatsAPI.</summary>
        public void RecalculateStats() => On.RoR2.CharacterBody.Invoke(body =>
        {
            body.statsDirty = false;
            RecalculateStatsAPI.StatHookEventArgs args = RecalculateStatsAPI.Collect(body);
            // Stats here come from the base values plus two R2API terms; level, items and buffs,
            // which the game folds in, are ignored, so levelDamage has no effect.
            body.maxHealth = body.baseMaxHealth;
            body.armor = body.baseArmor + args.armorAdd;
            body.damage = body.baseDamage;
            body.attackSpeed = body.baseAttackSpeed + args.baseAttackSpeedAdd;
            body.moveSpeed = body.baseMoveSpeed;
            body.crit = body.baseCrit;
        }, this);

        public int GetBuffCount(BuffDef buffDef) => GetBuffCount(buffDef.buffIndex);
        public int GetBuffCount(BuffIndex buffIndex) => buffs.TryGetValue(buffIndex, out int count) ? count : 0;
        public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;

        public void AddTimedBuff(BuffDef buffDef, float duration) => AddTimedBuff(buffDef, duration, buffDef.canStack ? int.MaxValue : 1);

        /// <summary>Adds a stack that runs out after the duration; at the cap, the stack that would
        /// run out first is refreshed instead.</summary>
        public void AddTimedBuff(BuffDef buffDef, float duration, int maxStacks)
        {
            if (GetBuffCount(buffDef) < maxStacks)
            {
                SetBuffCount(buffDef.buffIndex, GetBuffCount(buffDef) + 1);
                timedBuffs.Add(new TimedBuff { buffIndex = buffDef.buffIndex, timer = duration });
                return;
            }
            TimedBuff oldest = timedBuffs.Where(t => t.buffIndex == buffDef.buffIndex).OrderBy(t => t.timer).FirstOrDefault();
            if (oldest != null) oldest.timer = duration;
        }

        /// <summary>Sets the count; the timers of removed stacks go with them.</summary>
        public void SetBuffCount(BuffIndex buffIndex, int count)
        {
            buffs[buffIndex] = count;
            statsDirty = true;
            List<TimedBuff> timers = timedBuffs.Where(t => t.buffIndex == buffIndex).OrderBy(t => t.timer).ToList();
            foreach (TimedBuff timer in timers.Take(timers.Count - count)) timedBuffs.Remove(timer);
        }

        /// <summary>
        /// A plain roll against crit with no luck, which the game's crit roll also weighs.
        /// </summary>
        public bool RollCrit() => random.NextDouble() * 100.0 < crit;
        /// <summary>
        /// Both do nothing here; in the game they keep the body facing its aim and widen crosshair
        /// spread.
        /// </summary>
        public void SetAimTimer(float duration) { }
        public void AddSpreadBloom(float value) { }
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health, barrier;
        public CharacterBody body => GetComponent<CharacterBody>();
        public float fullHealth => body.maxHealth;
        /// <summary>
        /// Equals health alone here; the game also counts full shield, so the pain threshold and
        /// barrier cap are lower in this stub.
        /// </summary>
        public float fullCombinedHealth => fullHealth;
        public float combinedHealth => health + barrier;
        public bool alive => health > 0f;

        /// <summary>A crit doubles the damage, armor reduces it, barrier takes it first.</summary>
        public void TakeDamage(DamageInfo damageInfo)
        {
            if (!alive) return;
            // Example: 12 damage against 20 armor gives 12 * 100 / 120 = 10. The game uses a
            // separate formula for negative armor, and it handles shield and death; here a body at
            // zero health stays in the world and only alive turns false.
            float damage = damageInfo.damage * (damageInfo.crit ? 2f : 1f) * 100f / (100f + body.armor);
            float fromBarrier = Math.Min(barrier, damage);
            barrier -= fromBarrier;
            health -= damage - fromBarrier;
            var damageReport = new DamageReport(damageInfo, this, damage);
            GlobalEventManager.ServerDamageDealt(damageReport);
            GetComponent<SetStateOnHurt>()?.OnTakeDamageServer(damageReport);
        }

        public void HealFraction(float fraction, ProcChainMask procChainMask)
        {
            if (!body.HasBuff(RoR2Content.Buffs.HealingDisabled)) health = Math.Min(fullHealth, health + fraction * fullHealth);
        }

        public void AddBarrier(float value) => barrier = Math.Min(fullCombinedHealth, barrier + value);
    }

    /// <summary>Puts the body's main state machine into pain when a hit takes a tenth of its
    /// health.</summary>
    public class SetStateOnHurt : MonoBehaviour
    {
        public EntityStateMachine targetStateMachine;

        public void OnTakeDamageServer(DamageReport damageReport) => On.RoR2.SetStateOnHurt.Invoke((self, report) =>
        {
            if (self.targetStateMachine && report.damageDealt >= report.victim.fullCombinedHealth * 0.1f)
                self.targetStateMachine.SetInterruptState(new HurtState(), InterruptPriority.Pain);
        }, this, damageReport);
    }

    /// <summary>Moves the body by its velocity each step.</summary>
    public class CharacterMotor : MonoBehaviour
    {
        public Vector3 velocity;
        public bool disableAirControlUntilCollision;
        public KinematicCharacterMotor Motor = new KinematicCharacterMotor();

        /// <summary>
        /// Moves by velocity alone, with no gravity or collision, which the game's motor applies.
        /// </summary>
        private void FixedUpdate() => transform.position += velocity * Time.fixedDeltaTime;
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 forward = Vector3.forward;
    }

    public class InputBankTest : MonoBehaviour
    {
        public Vector3 moveVector, aimDirection = Vector3.forward;
        public Ray GetAimRay() => new Ray(transform.position, aimDirection);
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public float fovOverride;
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ChildLocator : MonoBehaviour
    {
        public Transform FindChild(string childName) =>
            gameObject.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.gameObject.name == childName);

        public GameObject FindChildGameObject(string childName) => FindChild(childName)?.gameObject;
    }

    public class CharacterModel : MonoBehaviour
    {
        public CharacterBody body;
        public RendererInfo[] baseRendererInfos;
        public ItemDisplayRuleSet itemDisplayRuleSet;

        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }
}

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor
    {
        public void RebuildCollidableLayers() { }
    }
}
