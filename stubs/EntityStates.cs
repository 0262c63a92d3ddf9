// Stand-in for the game's entity states (EntityStates) and its state machine
// (RoR2.EntityStateMachine), which ticks its state and takes new states by interrupt priority;
// the base states the skills derive from, the body's plain states, and the static effect fields
// the skills borrow. Animation does nothing.
using System;
using System.Linq;
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType, mainStateType;
        public EntityState state { get; private set; }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) =>
            gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);

        private void Start() => SetNextState(EntityStateCatalog.InstantiateState(initialStateType));

        private void FixedUpdate() => state?.FixedUpdate();

        public bool CanInterruptState(InterruptPriority interruptPriority) => state == null || state.GetMinimumInterruptPriority() <= interruptPriority;

        public void SetInterruptState(EntityState newState, InterruptPriority interruptPriority)
        {
            if (CanInterruptState(interruptPriority)) SetNextState(newState);
        }

        public void SetNextStateToMain() => SetNextState(EntityStateCatalog.InstantiateState(mainStateType));

        /// <summary>
        /// Swaps states at once, running OnExit and OnEnter inside this call; the game's state
        /// machine stores the new state and enters it on its next update.
        /// </summary>
        public void SetNextState(EntityState newState)
        {
            state?.OnExit();
            state = newState;
            newState.outer = this;
            newState.OnEnter();
        }
    }
}

namespace EntityStates
{
    public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Stun, Frozen, Vehicle, Death }

    public struct SerializableEntityStateType
    {
        public Type stateType;
        public SerializableEntityStateType(Type stateType) { this.stateType = stateType; }
    }

    public static class EntityStateCatalog
    {
        public static EntityState InstantiateState(SerializableEntityStateType stateType) => (EntityState)Activator.CreateInstance(stateType.stateType);
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;
        /// <summary>
        /// Always true in this stub; in the game only the side with network authority over the
        /// object gets true.
        /// </summary>
        public bool isAuthority => true;
        public GameObject gameObject => outer.gameObject;
        public Transform transform => outer.transform;
        public CharacterBody characterBody => outer.GetComponent<CharacterBody>();
        public InputBankTest inputBank => outer.GetComponent<InputBankTest>();
        public CharacterMotor characterMotor => outer.GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => outer.GetComponent<CharacterDirection>();
        public CameraTargetParams cameraTargetParams => outer.GetComponent<CameraTargetParams>();
        public TeamComponent teamComponent => outer.GetComponent<TeamComponent>();

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
        public virtual void OnSerialize(NetworkWriter writer) { }
        public virtual void OnDeserialize(NetworkReader reader) { }

        protected Transform GetModelTransform() => outer.GetComponent<ModelLocator>()?.modelTransform;
        protected ChildLocator GetModelChildLocator() => GetModelTransform()?.GetComponent<ChildLocator>();
        protected Animator GetModelAnimator() => GetModelTransform()?.GetComponent<Animator>();
        protected TeamIndex GetTeam() => TeamComponent.GetObjectTeam(gameObject);
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration, float transition = 0f) { }
    }

    public class BaseState : EntityState
    {
        protected float attackSpeedStat, damageStat, critStat, moveSpeedStat;

        public override void OnEnter()
        {
            attackSpeedStat = characterBody.attackSpeed;
            damageStat = characterBody.damage;
            critStat = characterBody.crit;
            moveSpeedStat = characterBody.moveSpeed;
        }

        protected Ray GetAimRay() => inputBank.GetAimRay();
        protected void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
        protected bool RollCrit() => characterBody.RollCrit();
        protected int GetBuffCount(BuffDef buffDef) => characterBody.GetBuffCount(buffDef);
    }

    public class BaseSkillState : BaseState { }

    public class Idle : EntityState { }

    /// <summary>Moves the body as its input asks.</summary>
    public class GenericCharacterMain : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Sets velocity straight from input, with no jumping, gravity or air control, which
            // the game's main state and motor handle.
            characterMotor.velocity = inputBank.moveVector * characterBody.moveSpeed;
        }
    }

    public class SpawnTeleporterState : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Leaves on its first tick in this stub, where the game's spawn state plays out over a
            // set duration before going to main.
            outer.SetNextStateToMain();
        }
    }

    public class HurtState : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= 0.2f) outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Pain;
    }

    namespace Commando { public class DodgeState { public static float dodgeFOV = 70f; } }
    namespace FalseSon { public class LaserFatherBurst { public static GameObject tracerEffectPrefab, hitEffectPrefab; } }
    namespace LunarGolem { public class FireTwinShots { public static GameObject tracerEffectPrefab; } }
    namespace Mage.Weapon { public class FireLaserbolt { public static GameObject muzzleEffectPrefab; } }
    namespace VagrantMonster
    {
        public class FireTrackingBomb { public static GameObject muzzleEffectPrefab; }
        public class ChargeMegaNova { public static GameObject chargingEffectPrefab; }
        public class FireMegaNova { public static GameObject novaEffectPrefab; public static string novaSoundString; }
    }
}
