// Stand-in for the generated hook library (On.RoR2.*): each handler added wraps the ones before
// it, and the stand-in game's method runs through the chain.
using System.Collections.Generic;

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        private static readonly List<hook_RecalculateStats> hooks = new List<hook_RecalculateStats>();

        public static event hook_RecalculateStats RecalculateStats { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Invoke(orig_RecalculateStats original, global::RoR2.CharacterBody self)
        {
            foreach (hook_RecalculateStats hook in hooks)
            {
                orig_RecalculateStats inner = original;
                original = body => hook(inner, body);
            }
            original(self);
        }
    }

    public static class SetStateOnHurt
    {
        public delegate void orig_OnTakeDamageServer(global::RoR2.SetStateOnHurt self, global::RoR2.DamageReport damageReport);
        public delegate void hook_OnTakeDamageServer(orig_OnTakeDamageServer orig, global::RoR2.SetStateOnHurt self, global::RoR2.DamageReport damageReport);
        private static readonly List<hook_OnTakeDamageServer> hooks = new List<hook_OnTakeDamageServer>();

        public static event hook_OnTakeDamageServer OnTakeDamageServer { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Invoke(orig_OnTakeDamageServer original, global::RoR2.SetStateOnHurt self, global::RoR2.DamageReport damageReport)
        {
            foreach (hook_OnTakeDamageServer hook in hooks)
            {
                orig_OnTakeDamageServer inner = original;
                original = (s, report) => hook(inner, s, report);
            }
            original(self, damageReport);
        }
    }
}
