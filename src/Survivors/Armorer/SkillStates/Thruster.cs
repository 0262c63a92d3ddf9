/*
 * Runs the Armorer's dash as an entity state. On entry it shows the jet flames, fixes a direction
 * from move input or facing, and launches the body. Each fixed tick it decays speed and keeps
 * velocity along that direction. On the authority it also fires a heavy metal blast whenever the
 * model has moved more than 2 units since the last blast. The authority ends the state after
 * duration, and OnSerialize carries the direction to other copies. OnExit undoes the flames, the
 * FOV and the collision layer change.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;
using ArmorerMod.Survivors.Armorer;
using R2API;
using ArmorerMod.Characters.Survivors.Armorer.Content;

namespace ArmorerMod.Survivors.Armorer.SkillStates
{
    public class Thruster : BaseSkillState
    {
        /// <summary>
        /// Seconds the dash lasts, and the span over which speed and FOV are interpolated.
        /// </summary>
        public static float duration = 0.7f;
        /// <summary>
        /// Multipliers on moveSpeedStat at the start and the end of the dash.
        /// </summary>
        public static float initialSpeedCoefficient = 10f;
        public static float finalSpeedCoefficient = 0f;
        public static string dodgeSoundString = "ArmorerRoll";
        public static float dodgeFOV = global::EntityStates.Commando.DodgeState.dodgeFOV;
        private float rollSpeed;
        private Vector3 forwardDirection;
        private Animator animator;
        private Vector3 previousPosition;

        private Vector3 StartPosition;
        private Vector3 currentPosition;
        public static GameObject explosionEffect = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/OmniExplosionVFXCommandoGrenade.prefab").WaitForCompletion();

        /// <summary>
        /// Static, so it is shared by every Thruster instance and kept between dashes. It counts
        /// blasts down until the explosion VFX spawns again.
        /// </summary>
        public static float breatherTime;

        private EffectIndex effectIndex = EffectCatalog.FindEffectIndexFromPrefab(explosionEffect);

        /// <summary>
        /// Starts above the 2 unit threshold so the first tick fires a blast.
        /// </summary>
        private float explosiondistance = 4f;

        private int originalLayer;
        public override void OnEnter()
        {
            base.OnEnter();
            this.animator = base.GetModelAnimator();
            // Saved so OnExit can restore the layer after FixedUpdate swaps it.
            originalLayer = base.gameObject.layer;

            Util.PlaySound("Play_ArmorerThrusterSFX", base.gameObject);

            var childLocator = base.GetModelChildLocator();
            if (childLocator != null)
            {
                var leftjet = childLocator.FindChildGameObject("LeftFlame");
                var rightjet = childLocator.FindChildGameObject("RightFlame");

                if (leftjet != null)
                {
                    leftjet.SetActive(true);
                    rightjet.SetActive(true);
                }
            }

            if (base.isAuthority && base.inputBank && base.characterDirection)
            {
                // With no move input the current facing is used. Only the authority chooses; other
                // copies receive the value through OnDeserialize.
                this.forwardDirection = (base.inputBank.moveVector == Vector3.zero ? base.characterDirection.forward : base.inputBank.moveVector).normalized;
            }

            this.RecalculateRollSpeed();

            if (base.characterMotor && base.characterDirection)
            {
                base.characterMotor.velocity.y = 0f;
                base.characterMotor.velocity = this.forwardDirection * this.rollSpeed;
            }

            Vector3 velocity = base.characterMotor ? base.characterMotor.velocity : Vector3.zero;
            // Backdating by one velocity step makes the first tick's travel direction match the
            // launch velocity.
            this.previousPosition = base.transform.position - velocity;

            base.PlayAnimation("FullBody, Override", "Roll", "Roll.playbackRate", duration, 0.0f);
            Util.PlaySound(Thruster.dodgeSoundString, base.gameObject);

            if (NetworkServer.active)
            {
            }
        }

        private void RecalculateRollSpeed()
        {
            // Linear decay: with moveSpeedStat 7 at fixedAge 0.35, Lerp(10, 0, 0.5) = 5 gives a
            // speed of 35. At 0.7 the speed reaches 0.
            this.rollSpeed = this.moveSpeedStat * Mathf.Lerp(Thruster.initialSpeedCoefficient, Thruster.finalSpeedCoefficient, base.fixedAge / Thruster.duration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            this.RecalculateRollSpeed();
            currentPosition = GetModelTransform().position;
            // Publishes the current armor buff stack count to the shared static every tick.
            ArmorerStaticValues.Buffstacks = GetBuffCount(ArmorerBuffs.armorBuff);

            // Moves the body to its team's fake layer. The motor's collidable layers are rebuilt
            // so the change takes effect.
            base.gameObject.layer = LayerIndex.GetAppropriateFakeLayerForTeam(this.teamComponent.teamIndex).intVal;

            characterMotor.Motor.RebuildCollidableLayers();

            if (isAuthority)
            {
                // Each blast resets the distance, so blasts are spaced about 2 units apart along
                // the path.
                if (explosiondistance > 2)
                {
                    StartPosition = GetModelTransform().position;
                    BlastAttack thrust = new BlastAttack
                    {
                        attacker = base.gameObject,
                        inflictor = base.gameObject,
                        teamIndex = GetTeam(),
                        position = GetModelTransform().position,
                        radius = 3f,
                        damageType = DamageTypeCombo.GenericUtility,
                        baseDamage = this.damageStat * ArmorerStaticValues.thrustDamageCoefficient,
                        baseForce = 0f,
                        bonusForce = Vector3.up * 600,
                        crit = RollCrit(),
                        procCoefficient = 0.25f,
                        attackerFiltering = AttackerFiltering.NeverHitSelf,
                        falloffModel = BlastAttack.FalloffModel.None,
                        impactEffect = effectIndex,
                    };

                    thrust.damageType.damageSource = DamageSource.Utility;
                    // Tagging the blast makes each hit add a metal stack through the server damage
                    // handler.
                    DamageAPI.AddModdedDamageType(thrust, ArmorerDamageTypes.HeavyMetal);

                    var explosionEffectData = new EffectData
                    {
                        origin = base.transform.position,
                        scale = 3f
                    };
                    // Trace: breatherTime 0 spawns the VFX and becomes 3, then 2 after the
                    // decrement. The next two blasts take it to 1 and 0, so the VFX shows on every
                    // third blast.
                    if (Thruster.breatherTime == 0)
                    {

                        EffectManager.SpawnEffect(Thruster.explosionEffect, explosionEffectData, true);
                        Thruster.breatherTime = 3;
                    }

                    thrust.Fire();
                    explosiondistance = 0;
                    Thruster.breatherTime--;
                }
            }

            // Measured from the model position read at the start of the tick. On a tick that
            // fired, that equals the new StartPosition, so the distance restarts at 0.
            explosiondistance = Vector3.Distance(currentPosition, StartPosition);

            // Determines the dodge's direction
            if (base.characterDirection) base.characterDirection.forward = this.forwardDirection;
            // FOV eases from the Commando dodge FOV to 60 over the dash.
            if (base.cameraTargetParams) base.cameraTargetParams.fovOverride = Mathf.Lerp(Thruster.dodgeFOV, 60f, base.fixedAge / Thruster.duration);

            // Continuously updates position
            Vector3 travelDirection = (base.transform.position - this.previousPosition).normalized;
            // Skipped when the body did not move last tick, leaving the existing velocity.
            if (base.characterMotor && base.characterDirection && travelDirection != Vector3.zero)
            {
                Vector3 velocity = travelDirection * this.rollSpeed;
                // Only the forward component is kept and clamped at zero, and vertical speed is
                // dropped, so the dash never pushes backward.
                float forwardSpeed = Mathf.Max(Vector3.Dot(velocity, this.forwardDirection), 0f);
                velocity = this.forwardDirection * forwardSpeed;
                velocity.y = 0f;

                base.characterMotor.velocity = velocity;
            }

            previousPosition = base.transform.position;

            // End state

            if (base.isAuthority && base.fixedAge >= Thruster.duration)
            {
                // Only the authority ends the dash, once fixedAge reaches duration.
                outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            // -1 clears the FOV override set each tick.
            if (base.cameraTargetParams) base.cameraTargetParams.fovOverride = -1f;
            var childLocator = base.GetModelChildLocator();
            if (childLocator != null)
            {
                var leftjet = childLocator.FindChildGameObject("LeftFlame");
                var rightjet = childLocator.FindChildGameObject("RightFlame");

                if (leftjet != null)
                {
                    leftjet.SetActive(false);
                    rightjet.SetActive(false);
                }
            }
            base.OnExit();

            // Restores the layer saved in OnEnter and rebuilds the collidable layers so the motor
            // uses it again.
            base.gameObject.layer = originalLayer;
            base.characterMotor.Motor.RebuildCollidableLayers();
            base.characterMotor.disableAirControlUntilCollision = false;
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            // Sends the authority's chosen direction so other copies dash the same way.
            writer.Write(this.forwardDirection);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            this.forwardDirection = reader.ReadVector3();
        }
    }
}
