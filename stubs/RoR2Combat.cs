// Stand-in for the game's (RoR2) attacks and damage: bullets along a ray, blasts in a radius,
// damage info and reports, the server's damage event, layers. Effects and sounds do nothing.
using System;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    public enum DamageSource { NoneSpecified, Primary, Secondary, Utility, Special }
    public enum DamageColorIndex { Default }
    public enum AttackerFiltering { Default, AlwaysHit, NeverHitSelf }
    public enum EffectIndex { Invalid = -1 }
    public struct ProcChainMask { }

    public struct DamageTypeCombo
    {
        public DamageSource damageSource;
        /// <summary>The R2API damage types the attack carries, one bit each.</summary>
        internal ulong moddedDamageTypes;

        public static DamageTypeCombo GenericPrimary => new DamageTypeCombo { damageSource = DamageSource.Primary };
        public static DamageTypeCombo GenericSecondary => new DamageTypeCombo { damageSource = DamageSource.Secondary };
        public static DamageTypeCombo GenericUtility => new DamageTypeCombo { damageSource = DamageSource.Utility };
        public static DamageTypeCombo GenericSpecial => new DamageTypeCombo { damageSource = DamageSource.Special };
    }

    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker, inflictor;
        public DamageTypeCombo damageType;
    }

    public class DamageReport
    {
        public readonly DamageInfo damageInfo;
        public readonly HealthComponent victim;
        public readonly CharacterBody victimBody, attackerBody;
        public readonly GameObject attacker;
        public readonly float damageDealt;

        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt)
        {
            this.damageInfo = damageInfo;
            this.victim = victim;
            this.damageDealt = damageDealt;
            victimBody = victim.body;
            attacker = damageInfo.attacker;
            attackerBody = attacker ? attacker.GetComponent<CharacterBody>() : null;
        }
    }

    public static class GlobalEventManager
    {
        public static event Action<DamageReport> onServerDamageDealt;
        internal static void ServerDamageDealt(DamageReport damageReport) => onServerDamageDealt?.Invoke(damageReport);
    }

    public struct LayerIndex
    {
        public int intVal;
        public LayerMask mask => 1 << intVal;
        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 22 };
        public static readonly LayerIndex fakeActor = new LayerIndex { intVal = 23 };

        public static LayerIndex GetAppropriateFakeLayerForTeam(TeamIndex teamIndex) => fakeActor;

        public static class CommonMasks
        {
            public static readonly LayerMask bullet = world.mask | entityPrecise.mask;
        }
    }

    /// <summary>Hits the bodies near its ray, nearest first; it stops at the first unless its
    /// stopper mask leaves entities out.</summary>
    public class BulletAttack
    {
        public GameObject owner, weapon, tracerEffectPrefab, hitEffectPrefab;
        public Vector3 origin, aimVector;
        public uint bulletCount;
        public float damage, force, maxDistance, radius, procCoefficient, minSpread, maxSpread, spreadPitchScale, spreadYawScale;
        public bool isCrit, smartCollision, sniper;
        public string muzzleName;
        public DamageTypeCombo damageType;
        public DamageColorIndex damageColorIndex;
        public FalloffModel falloffModel;
        public ProcChainMask procChainMask;
        public LayerMask hitMask, stopperMask;
        public QueryTriggerInteraction queryTriggerInteraction;
        public HitCallback hitCallback = defaultHitCallback;

        public enum FalloffModel { None, DefaultBullet }
        public delegate bool HitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);

        public struct BulletHit
        {
            public Vector3 point;
            public GameObject entityObject;
        }

        /// <summary>
        /// Deals the full damage to any body but the owner, with no team check, falloff or force,
        /// unlike the game's default callback.
        /// </summary>
        public static bool defaultHitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo)
        {
            hitInfo.entityObject.GetComponent<HealthComponent>().TakeDamage(new DamageInfo
            {
                damage = bulletAttack.damage,
                crit = bulletAttack.isCrit,
                attacker = bulletAttack.owner,
                inflictor = bulletAttack.owner,
                damageType = bulletAttack.damageType
            });
            return true;
        }

        /// <summary>
        /// Fires one ray and ignores bulletCount, spread, falloff and world geometry; the game
        /// casts bulletCount rays with spread, and walls can stop them.
        /// </summary>
        public void Fire()
        {
            Vector3 direction = aimVector.normalized;
            bool stopsAtEntities = (stopperMask & LayerIndex.entityPrecise.mask) != 0;
            var hits = CharacterBody.readOnlyInstancesList.Where(b => b.gameObject != owner)
                .Select(b => (body: b, distance: Vector3.Dot(b.transform.position - origin, direction)))
                .Where(h => h.distance >= 0f && h.distance <= maxDistance && Vector3.Distance(origin + direction * h.distance, h.body.transform.position) <= radius)
                .OrderBy(h => h.distance);
            foreach (var (body, distance) in hits)
            {
                var hit = new BulletHit { point = origin + direction * distance, entityObject = body.gameObject };
                hitCallback(this, ref hit);
                if (stopsAtEntities) break;
            }
        }
    }

    /// <summary>Hits every body within its radius; its attacker only with AlwaysHit.</summary>
    public class BlastAttack
    {
        public GameObject attacker, inflictor;
        public TeamIndex teamIndex;
        public DamageTypeCombo damageType;
        public Vector3 position, bonusForce;
        public float radius, baseDamage, baseForce, procCoefficient;
        public bool crit;
        public AttackerFiltering attackerFiltering;
        public FalloffModel falloffModel;
        public EffectIndex impactEffect;

        public enum FalloffModel { None, Linear }

        /// <summary>
        /// Ignores teamIndex, falloff and force, so allies in range take full damage; the game's
        /// blast skips allies unless friendly fire is on and scales damage by falloff.
        /// </summary>
        public void Fire()
        {
            foreach (CharacterBody body in CharacterBody.readOnlyInstancesList)
                if (Vector3.Distance(body.transform.position, position) <= radius && (body.gameObject != attacker || attackerFiltering == AttackerFiltering.AlwaysHit))
                    body.healthComponent.TakeDamage(new DamageInfo
                    {
                        damage = baseDamage,
                        crit = crit,
                        attacker = attacker,
                        inflictor = inflictor,
                        damageType = damageType
                    });
        }
    }

    public class EffectData
    {
        public Vector3 origin;
        public float scale;
    }

    public static class EffectCatalog
    {
        /// <summary>
        /// Always Invalid here; the game returns the prefab's index in its catalog.
        /// </summary>
        public static EffectIndex FindEffectIndexFromPrefab(GameObject effectPrefab) => EffectIndex.Invalid;
    }

    public static class EffectManager
    {
        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit) { }
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) { }
    }

    public static class Util
    {
        public static uint PlaySound(string soundString, GameObject gameObject) => 0u;
    }
}
