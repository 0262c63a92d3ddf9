/*
 * Empty MonoBehaviour; Awake does nothing and it holds no state.
 */
using ArmorerMod.Survivors.Armorer.SkillStates;
using RoR2;
using UnityEngine;

namespace ArmorerMod.Survivors.Armorer.Components
{
    public class ArmorerWeaponComponent : MonoBehaviour
    {
        private void Awake()
        {
        }
    }
}
