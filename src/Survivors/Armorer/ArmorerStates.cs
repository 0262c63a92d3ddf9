/*
 * Registers the Armorer's skill state types with the content module, so the game can create them
 * as entity states when the matching skills are used.
 */
using ArmorerMod.Survivors.Armorer.SkillStates;
using ArmorerMod.Modules;
using ArmorerMod.Survivors.Armorer.Components;
using UnityEngine;

namespace ArmorerMod.Survivors.Armorer
{
    public static class ArmorerStates
    {
        public static void Init()
        {
            Content.AddEntityState(typeof(Blaster));
            Content.AddEntityState(typeof(SuperDreadnoughtRailCannonGustavMax));
            Content.AddEntityState(typeof(Thruster));
            Content.AddEntityState(typeof(PulseEmitter));

            Content.AddEntityState(typeof(NanoMachines));
        }
    }
}
