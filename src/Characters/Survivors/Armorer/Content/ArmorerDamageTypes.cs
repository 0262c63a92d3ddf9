/*
 * Reserves the Armorer's modded damage types and, on the server, applies their effects after
 * damage lands. Heal pulses heal teammates, heavy metal stacks a timed debuff, and armor up
 * rewards attackers whose target carries metal. Barrier pulses shield the attacker, and nanovirus
 * either empowers an ally or consumes an enemy's metal stacks for bonus damage. The type fields
 * hold default values until Init reserves them, so Init must run before any attack is tagged. A
 * SetStateOnHurt hook runs the original only on the server.
 */
using System;
using RoR2;
using ArmorerMod.Survivors.Armorer;
using R2API;
using UnityEngine;
using UnityEngine.Networking;

using System.Runtime.CompilerServices;
using static R2API.DamageAPI;


namespace ArmorerMod.Characters.Survivors.Armorer.Content
{
    public static class ArmorerDamageTypes
    {
        public static DamageAPI.ModdedDamageType Default;
        public static DamageAPI.ModdedDamageType HeavyMetal;
        public static DamageAPI.ModdedDamageType ArmorUp;

        public static DamageAPI.ModdedDamageType BarrierPulse;
        public static DamageAPI.ModdedDamageType HealPulse;

        public static DamageAPI.ModdedDamageType Nanovirus;


        /// <summary>
        /// Shared static, overwritten on each nanovirus hit against a non-ally and read only within
        /// that same hit.
        /// </summary>
        public static float metalCount;

        /// <summary>
        /// Shared static, rewritten from the attacker's team on each heal pulse or nanovirus hit
        /// just before it is compared.
        /// </summary>
        public static TeamIndex teamFilter;

        internal static void Init()
        {
            Default = DamageAPI.ReserveDamageType();
            HeavyMetal = DamageAPI.ReserveDamageType();
            ArmorUp = DamageAPI.ReserveDamageType();

            BarrierPulse = DamageAPI.ReserveDamageType();
            HealPulse = DamageAPI.ReserveDamageType();

            Nanovirus = DamageAPI.ReserveDamageType();


            Hook();
        }
        /// <summary>
        /// Returns the victim's current metal debuff stack count. ArmorUp needs more than 1.
        /// </summary>
        public static int HasMetal(CharacterBody victimBody)
        {
            return victimBody.GetBuffCount(ArmorerBuffs.metalDebuff);
        }
        private static void Hook()
        {
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
            On.RoR2.SetStateOnHurt.OnTakeDamageServer += SetStateOnHurt_OnTakeDamageServer;
        }
        private static void SetStateOnHurt_OnTakeDamageServer(On.RoR2.SetStateOnHurt.orig_OnTakeDamageServer orig, RoR2.SetStateOnHurt self, RoR2.DamageReport damageReport)
        {
            // Clients return without calling orig, so hurt-state handling runs only on the server.
            if (!NetworkServer.active) return;
            orig(self, damageReport);
        }


        private static void GlobalEventManager_onServerDamageDealt(DamageReport damageReport)
        {
            DamageInfo damageInfo = damageReport.damageInfo;

            // Damage with no attacker body or no victim body gets no modded effect.
            if (!damageReport.attackerBody || !damageReport.victimBody) return;

            HealthComponent victim = damageReport.victim;
            CharacterBody victimBody = damageReport.victimBody;
            CharacterBody attackerBody = damageReport.attackerBody;
            HealthComponent attacker = damageInfo.attacker.GetComponent<HealthComponent>();

            if (NetworkServer.active)
            {

                // HealFraction heals a fraction of full health, so a healAmount of 0.1 on an 800
                // health teammate heals 80. Any same-team victim qualifies, the attacker included.
                if (DamageAPI.HasModdedDamageType(damageInfo, HealPulse))
                {
                    teamFilter = attackerBody.teamComponent.teamIndex;
                    if (victimBody.teamComponent.teamIndex == teamFilter)
                    victimBody.healthComponent.HealFraction(ArmorerStaticValues.healAmount, default);
                }

                if (DamageAPI.HasModdedDamageType(damageInfo, HeavyMetal))
                {
                    {
                        // Each hit adds one metal stack lasting metalDebuffDuration (15 s), capped
                        // at 5 stacks by the last argument.
                        damageReport.victimBody.AddTimedBuff(ArmorerBuffs.metalDebuff, ArmorerStaticValues.metalDebuffDuration, 5);
                    }
                }
                if (DamageAPI.HasModdedDamageType(damageInfo, ArmorUp))
                {
                    // Needs at least 2 metal stacks on the victim. The armor buff lasts 9999999
                    // seconds and caps at 20 stacks.
                    if (HasMetal(damageReport.victimBody) > 1)
                    {
                        attackerBody.AddTimedBuff(ArmorerBuffs.armorBuff, 9999999, 20);
                    }
                }

                if (DamageAPI.HasModdedDamageType(damageInfo, BarrierPulse))
                {
                    if (attacker)
                    {
                        // Barrier is 15% of the attacker's full combined health, so 600 gives 90.
                        var barrierApplication = attacker.fullCombinedHealth * 0.15f;

                        attacker.AddBarrier(barrierApplication);
                    }
                }

                if (DamageAPI.HasModdedDamageType(damageInfo, Nanovirus))
                {
                    teamFilter = attackerBody.teamComponent.teamIndex;
                    // Allies other than the attacker get a 5 s rage buff and a barrier of 40% of
                    // their own full combined health.
                    if (victimBody.teamComponent.teamIndex == teamFilter && victimBody != attackerBody)
                    {
                        Console.WriteLine(victimBody.teamComponent.teamIndex);
                        victimBody.AddTimedBuff(ArmorerBuffs.rageBuff, 5f);

                        victimBody.healthComponent.AddBarrier(victim.fullCombinedHealth * 0.4f);

                    }
                    else
                    {
                        // The enemy's stacks are read and then all removed before the bonus hit.
                        // If that TakeDamage call raises this handler again, the re-entrant pass
                        // finds zero stacks and adds nothing.
                        metalCount = victimBody.GetBuffCount(ArmorerBuffs.metalDebuff);

                        victimBody.SetBuffCount(ArmorerBuffs.metalDebuff.buffIndex, 0);

                        if (metalCount >= 1)
                        {
                            // Bonus damage is 5% of the attacker's full combined health per
                            // consumed stack, so 1000 health and 3 stacks gives 150. The incoming
                            // damageInfo is reused with its damage overwritten.
                            damageInfo.damage = (attacker.fullCombinedHealth * 0.05f) * metalCount;

                            victimBody.healthComponent.TakeDamage(damageInfo);

                            // Healing is disabled for 10 s when the bonus hit leaves the victim
                            // below half of full combined health.
                            if (victimBody.healthComponent.combinedHealth < (victimBody.healthComponent.fullCombinedHealth * 0.5))
                            {
                                Console.WriteLine("Poisson");

                                victimBody.AddTimedBuff(RoR2.RoR2Content.Buffs.HealingDisabled, 10f);
                            }

                             // One fresh metal stack is left on the victim after the others are
                             // consumed.
                             victimBody.AddTimedBuff(ArmorerBuffs.metalDebuff, ArmorerStaticValues.metalDebuffDuration);


                        }
                    }
                } // Nanovirus
            }
        }

    }
}
