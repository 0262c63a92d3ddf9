/*
 * These helpers strip a body prefab's EntityStateMachine components or add named ones to it. Any
 * state type left null falls back to Idle. The main machine is also set as the one that
 * SetStateOnHurt drives.
 */
using EntityStates;
using RoR2;
using System;
using UnityEngine;

namespace ArmorerMod.Modules
{
    /// <summary>
    /// The entity state machines of a body prefab.
    /// </summary>
    public static class Prefabs
    {
        public static void ClearEntityStateMachines(GameObject bodyPrefab)
        {
            foreach (EntityStateMachine machine in bodyPrefab.GetComponents<EntityStateMachine>())
            {
                // DestroyImmediate removes each component at once, so machines added right after
                // clearing are not mixed with the old ones.
                UnityEngine.Object.DestroyImmediate(machine);
            }
        }

        /// <summary>
        /// The body's main machine, which its hurt reaction also drives.
        /// </summary>
        public static void AddMainEntityStateMachine(GameObject bodyPrefab, string machineName, Type mainStateType, Type initialStateType)
        {
            // This needs a SetStateOnHurt on the prefab, which CharacterBase adds; without one the
            // assignment throws.
            bodyPrefab.GetComponent<SetStateOnHurt>().targetStateMachine = AddEntityStateMachine(bodyPrefab, machineName, mainStateType, initialStateType);
        }

        public static EntityStateMachine AddEntityStateMachine(GameObject bodyPrefab, string machineName, Type mainStateType = null, Type initialStateType = null)
        {
            EntityStateMachine machine = bodyPrefab.AddComponent<EntityStateMachine>();
            machine.customName = machineName;
            // A null type gives Idle, so a machine made with only a name starts and rests in Idle.
            machine.mainStateType = new SerializableEntityStateType(mainStateType ?? typeof(Idle));
            machine.initialStateType = new SerializableEntityStateType(initialStateType ?? typeof(Idle));
            return machine;
        }
    }
}
