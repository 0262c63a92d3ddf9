/*
 * Holds Armorer tuning constants plus mutable statics shared by skills, damage handlers and
 * achievements. Damage coefficients multiply the body's damage stat, as Thruster does with
 * thrustDamageCoefficient.
 */
using UnityEngine;

namespace ArmorerMod.Survivors.Armorer
{
    public static class ArmorerStaticValues
    {
        public const float bombDamageCoefficient = 16f;
        public const float blasterDamageCoefficient = 3;
        public const float blasterMetalCoefficient = 2;
        public const float blastDamageCoefficient = 12f;
        public const float blastMetalCoefficient = 1;
        public const float laserDamageCoefficient = 5;
        public const float laserMetalCoefficient = 3;
        public const float thrustDamageCoefficient = 6f;
        public const float thrustMetalCoefficient = 3;
        public const float pulseDamageCoefficient = 3f;
        public const float pulseMetalCoefficient = 5;
        public const float metalDebuffDuration = 15f;

        // Armorer

        public static int Buffstacks;

        public static float armorBoost;

        /// <summary>
        /// Used by the heal pulse handler as the fraction passed to HealFraction, and compared
        /// against 2 by the alternate special achievement.
        /// </summary>
        public static float healAmount;

        public static bool healPulseActive;
    }
}
