/*
 * Primary skill state that fires one hitscan shot per entry and adds the Heavy Metal modded damage
 * type to the shot. Every hit point also triggers a smaller area blast through the MetalBurst
 * callback. Timing follows attack speed: the state lasts baseDuration / attackSpeed and fires on
 * its first FixedUpdate. While active, the state writes the current armorBuff count into the
 * shared ArmorerStaticValues.Buffstacks on every tick.
 */
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;


namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class Blaster : BaseSkillState
    {
        /// <summary>
        /// Copied from ArmorerStaticValues once, when the class initializes. A later change to
        /// blasterDamageCoefficient does not reach this field.
        /// </summary>
        public static float damageCoefficient = ArmorerStaticValues.blasterDamageCoefficient;

        public static float procCoefficient = 1f;
        public static float baseDuration = 1f;
        /// <summary>
        /// Zero makes fireTime zero, so the shot goes out on the first FixedUpdate.
        /// </summary>
        public static float firePercentTime = 0f;
        public static float force = 800f;
        public static float recoil = 15f;
        public static float range = 96f;
       
        private float duration;
        private float fireTime;
        private bool hasFired;
        private string muzzleString;
        public static GameObject tracerEffectPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/Tracers/TracerGoldGat");
        private EffectIndex effectIndex = EffectCatalog.FindEffectIndexFromPrefab(explosionEffect);
        public static GameObject explosionEffect = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/OmniExplosionVFXCommandoGrenade.prefab").WaitForCompletion();
        public GameObject victim;


        public override void OnEnter()
        {
            base.OnEnter();
            // Example: at attack speed 2 the state lasts 1 / 2 = 0.5 seconds.
            this.duration = baseDuration / this.attackSpeedStat;
            this.fireTime = firePercentTime * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.muzzleString = "Muzzle";
            PlayAnimation("LeftArm, Override", "ShootGun", "ShootGun.playbackRate", 1.8f, 0f);
            // Buffstacks is a shared static that the other skill states also write, so it holds
            // whichever state wrote it last.
            ArmorerStaticValues.Buffstacks = GetBuffCount(ArmorerBuffs.armorBuff);

        }

        public override void OnExit()
        {
            base.OnExit();
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            ArmorerStaticValues.Buffstacks = GetBuffCount(ArmorerBuffs.armorBuff);
            // This check passes on every tick after fireTime. The hasFired flag inside Fire is
            // what keeps it to one shot.
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            // Only the authority leaves the state; other peers follow the state change it sends.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }
        
        private void Fire()
        {
            if(!hasFired)
            {
                hasFired = true;
                
                // Spread bloom, muzzle flash and sound run before the authority check, so every
                // peer running the state plays them.
                base.characterBody.AddSpreadBloom(1.5f);
                EffectManager.SimpleMuzzleFlash(EntityStates.VagrantMonster.FireTrackingBomb.muzzleEffectPrefab, base.gameObject, this.muzzleString, false);
                Util.PlaySound("Play_ArmorerLaserCannon", base.gameObject);
                if (base.isAuthority)
                {
                    
                    
                    Ray aimRay = base.GetAimRay();
                    // With recoil 15 this passes -15, -30, -7.5 and 7.5.
                    base.AddRecoil(-1f * recoil, -2f * recoil, -0.5f * recoil, 0.5f * recoil);
                    // The bullet deals half of coefficient times damage. With a coefficient c and
                    // damageStat 12, the bullet deals 6c.
                    BulletAttack bulletAttack = new BulletAttack
                    {
                       
                        bulletCount = 1,
                        aimVector = aimRay.direction,
                        origin = aimRay.origin,
                        damage = damageCoefficient * this.damageStat* 1f/2f,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageTypeCombo.GenericPrimary,
                        falloffModel = BulletAttack.FalloffModel.None,
                        maxDistance = range,
                        force = force,
                        hitMask = LayerIndex.CommonMasks.bullet,
                        minSpread = 0f,
                        maxSpread = 0f,
                        isCrit = base.RollCrit(),
                        owner = base.gameObject,
                        muzzleName = muzzleString,
                        smartCollision = true,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = procCoefficient,
                        radius = 2f,
                        sniper = false,
                        stopperMask = LayerIndex.CommonMasks.bullet,
                        weapon = null,
                        tracerEffectPrefab = EntityStates.LunarGolem.FireTwinShots.tracerEffectPrefab,
                        spreadPitchScale = 1f,
                        spreadYawScale = 1f,
                        queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                        hitEffectPrefab = explosionEffect,
                        hitCallback = new BulletAttack.HitCallback(MetalBurst)
                        
                    };
                    // The modded type is added after construction because DamageAPI attaches it to
                    // the finished BulletAttack.
                    DamageAPI.AddModdedDamageType(bulletAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.HeavyMetal);
                    
                    bulletAttack.Fire();
                }
            }
        }
       
        /// <summary>
        /// Hit callback that spawns a radius 5 blast at each hit point, then hands off
        /// to the default hit handling so the bullet still deals its own damage.
        /// </summary>
        private bool MetalBurst(BulletAttack bulletAttack, ref BulletAttack.BulletHit hitInfo)
        {
            // BlastAttack is created only on the authority, where the bullet was fired, so the
            // burst is not applied twice.
            if (base.isAuthority)
            {
                Vector3 position = hitInfo.point;
                // The burst deals a quarter of coefficient times damage, half of what the bullet
                // deals: 3c in the example above. It has no falloff and a 0.5 proc coefficient,
                // and it also carries Heavy Metal.
                BlastAttack blastAttack = new BlastAttack
                {
                    attacker = base.gameObject,
                    inflictor = base.gameObject,
                    teamIndex = base.GetTeam(),
                    damageType = DamageTypeCombo.GenericPrimary,                    
                    position = position,
                   radius = 5f,
                   baseDamage = this.damageStat * damageCoefficient * 1f / 4f,
                    baseForce = 600f,
                    bonusForce = Vector3.up * 300f,
                    crit = base.RollCrit(),
                    procCoefficient = 0.5f,
                    attackerFiltering = AttackerFiltering.Default,
                    falloffModel = BlastAttack.FalloffModel.None
                };
                // Only the damage source is set to Primary here, after the initializer has
                // assigned the whole DamageTypeCombo.
                blastAttack.damageType.damageSource = DamageSource.Primary;
                DamageAPI.AddModdedDamageType(blastAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.HeavyMetal);
                blastAttack.Fire();
                


            }
            return BulletAttack.defaultHitCallback(bulletAttack, ref hitInfo);
        }

       
       
        /// <summary>
        /// Only interrupts of PrioritySkill or higher can end the shot early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
