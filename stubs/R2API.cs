// Stand-in for the R2API library: modded damage types carried on attacks and onto their damage,
// the stat hook that RoR2.CharacterBody.RecalculateStats reads, and language strings.
using System;
using RoR2;

namespace R2API
{
    public static class DamageAPI
    {
        public enum ModdedDamageType { }

        private static int reserved;

        public static ModdedDamageType ReserveDamageType() => (ModdedDamageType)reserved++;

        public static void AddModdedDamageType(BulletAttack bulletAttack, ModdedDamageType moddedDamageType) => bulletAttack.damageType.moddedDamageTypes |= Bit(moddedDamageType);
        public static void AddModdedDamageType(BlastAttack blastAttack, ModdedDamageType moddedDamageType) => blastAttack.damageType.moddedDamageTypes |= Bit(moddedDamageType);
        public static bool HasModdedDamageType(DamageInfo damageInfo, ModdedDamageType moddedDamageType) => (damageInfo.damageType.moddedDamageTypes & Bit(moddedDamageType)) != 0;

        private static ulong Bit(ModdedDamageType moddedDamageType) => 1UL << (int)moddedDamageType;
    }

    public static class RecalculateStatsAPI
    {
        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);
        public static event StatHookEventHandler GetStatCoefficients;

        public class StatHookEventArgs
        {
            /// <summary>
            /// Only these two terms exist here; R2API's arguments carry many more, such as health
            /// and damage terms.
            /// </summary>
            public float armorAdd, baseAttackSpeedAdd;
        }

        internal static StatHookEventArgs Collect(CharacterBody body)
        {
            var args = new StatHookEventArgs();
            GetStatCoefficients?.Invoke(body, args);
            return args;
        }
    }

    public static class LanguageAPI
    {
        public static void Add(string key, string value) => LanguageTable.strings[key] = value;
    }
}
