/*
 * Secondary skill state that winds up and then fires a piercing laser. The number of extra beams
 * depends on how many armorBuff stacks the user holds. The state lasts baseDuration / attackSpeed
 * and fires when that time is up. On the authority, Fire reads the stack count, fires one beam for
 * every two stacks (rounded up), then always fires one more. On the server it then sets the stack
 * count to zero. Only the first beam keeps a nonzero proc coefficient.
 */
using ArmorerMod.Survivors.Armorer;
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;


namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class SuperDreadnoughtRailCannonGustavMax : BaseSkillState
    {
        /// <summary>
        /// This value is copied once, when the class initializes, so later changes to
        /// laserDamageCoefficient are not picked up.
        /// </summary>
        public static float damageCoefficient = ArmorerStaticValues.laserDamageCoefficient;

        public static float procCoefficient = 1.5f;
        public static float baseDuration = 0.6f;
        public static float firePercentTime = 1f;
        public static float force = 800f;
        public static float recoil = 7f;
        public static float range = 256f;
        private float duration;
        private float fireTime;
        private bool hasFired;
        private string muzzleString;
        public static GameObject tracerEffectPrefab = EntityStates.FalseSon.LaserFatherBurst.tracerEffectPrefab;
        
        private float LaserCount = 1f;

        public Vector3 originOffset;

        private float CannonMaterial;
        public bool laserCannonHit = false;

        public override void OnEnter()
        {
            base.OnEnter();
            // Example: at attack speed 1.5 the state lasts 0.6 / 1.5 = 0.4 seconds.
            this.duration = SuperDreadnoughtRailCannonGustavMax.baseDuration / this.attackSpeedStat;
            // firePercentTime is 1, so fireTime equals duration. The shot and the return to the
            // main state happen in the same FixedUpdate.
            this.fireTime = SuperDreadnoughtRailCannonGustavMax.firePercentTime * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.muzzleString = "Muzzle";
            Util.PlaySound("Play_ArmorerGustavWindup", base.gameObject);
            PlayAnimation("FullBodoy, Override", "throw_spear", "throw_spear.playbackrate", 1.8f, 0f);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            ArmorerStaticValues.Buffstacks = GetBuffCount(ArmorerBuffs.armorBuff);
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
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
                
            
                base.characterBody.AddSpreadBloom(1.5f);
                EffectManager.SimpleMuzzleFlash(EntityStates.Mage.Weapon.FireLaserbolt.muzzleEffectPrefab, base.gameObject, this.muzzleString, false);
                Util.PlaySound("Play_ArmorerGustavMax", base.gameObject);
                if (base.isAuthority)
                {
                    
                    Ray aimRay = base.GetAimRay();
                    base.AddRecoil(-1f * recoil, -2f * recoil, -0.5f * recoil, 0.5f * recoil);      //recoil

                    // The count is read before the server clears the stacks below. On a host both
                    // steps run in this call, and the read comes first.
                    CannonMaterial = GetBuffCount(ArmorerBuffs.armorBuff);

                    // hitMask is entityPrecise and stopperMask is world, so the beam passes
                    // through characters and stops only at world geometry.
                    BulletAttack bulletAttack = new BulletAttack
                    {
                        
                        bulletCount = 1, 
                        aimVector = aimRay.direction,
                        origin = aimRay.origin,
                        damage = damageCoefficient * this.damageStat,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageTypeCombo.GenericSecondary,
                        falloffModel = BulletAttack.FalloffModel.None,
                        maxDistance = SuperDreadnoughtRailCannonGustavMax.range,
                        force = SuperDreadnoughtRailCannonGustavMax.force,
                        hitMask = LayerIndex.entityPrecise.mask,
                        minSpread = 0f,
                        maxSpread = 0f,
                        isCrit = base.RollCrit(),
                        owner = base.gameObject,
                        muzzleName = this.muzzleString,
                        smartCollision = false,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = procCoefficient * this.LaserCount,
                        radius = 2f,
                        sniper = false,
                        stopperMask = LayerIndex.world.mask,
                        weapon = null,
                        tracerEffectPrefab = SuperDreadnoughtRailCannonGustavMax.tracerEffectPrefab,
                        spreadPitchScale = 1f,
                        spreadYawScale = 1f,
                        queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                        hitEffectPrefab = EntityStates.FalseSon.LaserFatherBurst.hitEffectPrefab
                    };
                    bulletAttack.damageType.damageSource = DamageSource.Secondary;
                    DamageAPI.AddModdedDamageType(bulletAttack, ArmorerMod.Characters.Survivors.Armorer.Content.ArmorerDamageTypes.HeavyMetal);
                    laserCannonHit = true;

                    // Each pass uses up two stacks. Five stacks fire at 5, 3 and 1, which makes
                    // three beams, and the final Fire below makes four. With zero stacks the loop
                    // is skipped and only the final beam fires.
                    while (CannonMaterial > 0)
                    {
                        bulletAttack.Fire();
                        CannonMaterial -= 2;
                        // After the first beam, LaserCount is 0, so every later beam, including
                        // the final one, has a proc coefficient of 0. With zero stacks, the single
                        // final beam keeps the full 1.5.
                        LaserCount = 0f;
                        bulletAttack.procCoefficient = procCoefficient * this.LaserCount;
                    }

                    bulletAttack.Fire();
                    // LaserCount is restored to 1, its starting value.
                    LaserCount = 1f;
                }
                // Stacks are cleared on the server, where this state fires too, because buffs are
                // server-authoritative; the change syncs to the clients.
                if (NetworkServer.active)
                {
                    base.characterBody.SetBuffCount(ArmorerBuffs.armorBuff.buffIndex, 0);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interrupts of PrioritySkill or higher can cancel the windup before the beam
            // fires.
            return InterruptPriority.PrioritySkill;
        }
    }
}
