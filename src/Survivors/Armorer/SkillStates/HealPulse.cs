/*
 * Skill state that sends out the heal pulse while the shared flag
 * ArmorerStaticValues.healPulseActive is set. On entry it hides the jet flame children. Each
 * FixedUpdate then checks the flag: while the flag is set, it marks the static healing achievement
 * flag if healAmount has reached 2, and calls Fire. On the authority, Fire clears the flag, fires
 * a zero-damage blast of radius 40 that carries the HealPulse modded type, resets parryBuff and
 * raises onHeal.
 */
using System;
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class HealPulse : BaseSkillState
    {

        public TeamFilter teamFilter;
        
        private GameObject meditateEffect = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Seeker/SeekerMeditateExplosion.prefab").WaitForCompletion();
        /// <summary>
        /// This flag is static, so once set it stays true for every instance until some other code
        /// resets it.
        /// </summary>
        public static bool healingAchievement = false;

        /// <summary>
        /// Static event. Subscribers receive the HealPulse instance that sent the pulse.
        /// </summary>
        public static event Action<HealPulse> onHeal;


        public override void OnEnter()
        {
             this.teamFilter = base.characterBody.GetComponent<TeamFilter>();
            ChildLocator childLocator = GetModelChildLocator();
            if (childLocator != null)
            {
                // The right flame is disabled only when the left one is found, so the code assumes
                // both children exist together.
                GameObject leftjet = childLocator.FindChildGameObject("LeftFlame");
                GameObject rightjet = childLocator.FindChildGameObject("RightFlame");
                if (leftjet != null)
                {
                    leftjet.SetActive(false);
                    rightjet.SetActive(false);
                }

            }

            base.OnEnter();
        }

        public static void GiveHealingAchievement()
        {
        }
        public void Fire()
        {
            if (isAuthority)
            {
                if (ArmorerStaticValues.healPulseActive == true)
                {
                    // The flag is cleared before the blast, so each activation sends one pulse
                    // even though FixedUpdate calls Fire every tick.
                    ArmorerStaticValues.healPulseActive = false;

                    // The blast has zero damage, force and proc coefficient, and NeverHitSelf
                    // keeps the user out of it. Its only effect comes from the HealPulse modded
                    // type it carries.
                    BlastAttack blastAttack = new BlastAttack
                    {
                        attacker = base.gameObject,
                        inflictor = base.gameObject,
                        teamIndex = base.GetTeam(),
                        position = GetModelTransform().position,
                        radius = 40f,
                        damageType = DamageTypeCombo.GenericSpecial,
                        baseDamage = (this.damageStat * (0f)),
                        baseForce = 0f,
                        bonusForce = Vector3.up * 0f,
                        crit = base.RollCrit(),
                        procCoefficient = 0f,
                        attackerFiltering = AttackerFiltering.NeverHitSelf,
                        falloffModel = BlastAttack.FalloffModel.None

                    };
                    DamageAPI.AddModdedDamageType(blastAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.HealPulse);
                    blastAttack.Fire();
                    // Setting the count to 0 removes every parryBuff stack, so no pulse follows
                    // until the buff is applied again.
                    base.characterBody.SetBuffCount(ArmorerBuffs.parryBuff.buffIndex, 0);
                    onHeal?.Invoke(this);
                }

                

            }
        }
        
        

        

        public override void OnExit()
        {
            

            base.OnExit();
        }
        
        public override void FixedUpdate()
        {
            // This reads healPulseActive before Fire clears it.
            if(ArmorerStaticValues.healAmount >= 2f & ArmorerStaticValues.healPulseActive == true)
            {

                healingAchievement = true;
            }
            if (ArmorerStaticValues.healPulseActive == true)
            {
                Fire();
                Console.WriteLine(ArmorerStaticValues.healAmount);
            }
            base.FixedUpdate();
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return (InterruptPriority)9;
        }
    }
}
