/*
 * Special skill state that releases a nanobot wave. On the authority it fires a zero-damage blast
 * of radius 60 that carries the Nanovirus modded type, and spawns a charging effect sized to
 * match. It fires once, guarded by hasFired. On entry, only the server writes the armorBuff count
 * into the shared Buffstacks.
 */
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class NanoMachines : BaseSkillState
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
                // The write happens only when NetworkServer.active is true, so a client that is
                // not also the server leaves Buffstacks unchanged here.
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
                    // The blast has zero damage, force and proc coefficient. NeverHitSelf leaves
                    // out the user, and the effect on whatever it reaches comes only from the
                    // Nanovirus type.
                    BlastAttack blastAttack = new BlastAttack
                    {
                        attacker = base.gameObject,
                        inflictor = base.gameObject,
                        teamIndex = base.GetTeam(),
                        position = GetModelTransform().position,
                        radius = 60f,
                        damageType = DamageTypeCombo.GenericSpecial,
                        baseDamage = (this.damageStat * (0f)),
                        baseForce = 0f,
                        bonusForce = Vector3.up * 0f,
                        crit = base.RollCrit(),
                        procCoefficient = 0f,
                        attackerFiltering = AttackerFiltering.NeverHitSelf,
                        falloffModel = BlastAttack.FalloffModel.None

                    };
                    blastAttack.damageType.damageSource = DamageSource.Special;
                    DamageAPI.AddModdedDamageType(blastAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.Nanovirus);

                    // The effect scale is 60, matching the blast radius, so the visual covers the
                    // same area.
                    EffectData effectData = new EffectData
                    {
                        origin = base.transform.position,
                        scale = 60f
                    };
                    EffectManager.SpawnEffect(EntityStates.VagrantMonster.ChargeMegaNova.chargingEffectPrefab, effectData, true);

                    blastAttack.Fire();
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // OnEnter does not set duration or fireTime, so both stay 0. The first FixedUpdate
            // therefore fires and also returns the authority to its main state.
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
