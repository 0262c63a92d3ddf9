/*
 * Special skill state with two blasts. On entry the server gives the user a five-second parryBuff
 * and records the armorBuff count in Buffstacks. Fire sends a zero-damage blast of radius 20
 * carrying the BarrierPulse type. OnExit sends the damaging blast of radius 20 carrying Heavy
 * Metal, along with the nova sound and effect. OnExit runs however the state ends, including an
 * interruption, so the damaging blast always follows the barrier pulse on the authority.
 */
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class PulseEmitter : BaseSkillState
    {
        public static float BaseDuration = 1f;
        public static float BaseDelayDuration = 0f;
        
        
        private bool hasFired;
        private float duration;
        private float fireTime;

        private EffectIndex effectIndex = EffectCatalog.FindEffectIndexFromPrefab(explosionEffect);
        public static GameObject explosionEffect = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/OmniExplosionVFXCommandoGrenade.prefab").WaitForCompletion();
        
       

        public override void OnEnter()
        {
            if (NetworkServer.active)
            {
                // AddTimedBuff with a stack limit of 1 keeps a single parryBuff stack, which lasts
                // 5 seconds. HealPulse clears this buff when it fires.
                base.characterBody.AddTimedBuff(ArmorerBuffs.parryBuff, 5f, 1);
                ArmorerStaticValues.Buffstacks = GetBuffCount(ArmorerBuffs.armorBuff);
                

            }
            base.OnEnter();
        }

        private void Fire()
        {
            
            if (!hasFired)
            {
                hasFired = true;
                if (base.isAuthority)
                {

                    

                    // AlwaysHit lets this blast reach the user as well. It has zero damage and
                    // proc coefficient, so what it does comes only from the BarrierPulse type.
                    BlastAttack blastAttack = new BlastAttack
                    {
                        attacker = base.gameObject,
                        inflictor = base.gameObject,
                        teamIndex = base.GetTeam(),
                        position = GetModelTransform().position,
                        radius = 20f,
                        damageType = DamageTypeCombo.GenericSpecial,
                        baseDamage = (this.damageStat * (0f)),
                        baseForce = 0f,
                        bonusForce = Vector3.up * 0f,
                        crit = base.RollCrit(),
                        procCoefficient = 0f,
                        attackerFiltering = AttackerFiltering.AlwaysHit,
                        falloffModel = BlastAttack.FalloffModel.None,
                        impactEffect = effectIndex
                    };
                    blastAttack.damageType.damageSource = DamageSource.Special;
                    DamageAPI.AddModdedDamageType(blastAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.BarrierPulse);

                    blastAttack.Fire();
                }
            }
        }

        public override void OnExit()
        {
            // Only the authority builds this blast, so each ending of the state produces one
            // damaging pulse.
            if (base.isAuthority)
            {
                Util.PlaySound(EntityStates.VagrantMonster.FireMegaNova.novaSoundString, base.gameObject);

                // Damage is damageStat times pulseDamageCoefficient with no falloff. The blast
                // uses a 6000 base force plus 300 upward force and a 1.5 proc coefficient.
                // AlwaysHit also puts the user inside the blast.
                BlastAttack blastAttack = new BlastAttack
                {
                    attacker = base.gameObject,
                    inflictor = base.gameObject,
                    teamIndex = base.GetTeam(),
                    position = GetModelTransform().position,
                    radius = 20f,
                    damageType = DamageTypeCombo.GenericSpecial,
                    baseDamage = this.damageStat * ArmorerStaticValues.pulseDamageCoefficient,
                    baseForce = 6000f,
                    bonusForce = Vector3.up * 300f,
                    crit = base.RollCrit(),
                    procCoefficient = 1.5f,
                    attackerFiltering = AttackerFiltering.AlwaysHit,
                    falloffModel = BlastAttack.FalloffModel.None,
                    impactEffect = effectIndex
                };
                blastAttack.damageType.damageSource = DamageSource.Special;
                DamageAPI.AddModdedDamageType(blastAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.HeavyMetal);

                EffectData effectData = new EffectData
                {
                    origin = base.transform.position,
                    scale = 20f
                };
                // The effect scale is 20, matching the blast radius.
                EffectManager.SpawnEffect(EntityStates.VagrantMonster.FireMegaNova.novaEffectPrefab, effectData, true);

                blastAttack.Fire();
            }

            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // OnEnter does not assign duration or fireTime, so both are 0. The first FixedUpdate
            // fires the barrier pulse and ends the state, which triggers OnExit's damaging blast
            // in the same tick.
            if (base.fixedAge >= this.fireTime)
            {
                Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
