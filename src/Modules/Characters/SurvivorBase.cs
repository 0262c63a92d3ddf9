/*
 * After the base builds and registers the body, it loads the display prefab and registers a
 * SurvivorDef that points at both prefabs. The SurvivorDef's tokens are survivorTokenPrefix
 * followed by fixed suffixes.
 */
using RoR2;
using UnityEngine;

namespace ArmorerMod.Modules.Characters
{
    /// <summary>
    /// A playable character: beside the body, a display prefab and the survivor entry.
    /// </summary>
    public abstract class SurvivorBase<T> : CharacterBase<T> where T : SurvivorBase<T>
    {
        public abstract string displayPrefabName { get; }
        public abstract string survivorTokenPrefix { get; }
        public abstract UnlockableDef characterUnlockableDef { get; }
        public abstract GameObject displayPrefab { get; protected set; }

        public override void InitializeCharacter()
        {
            // The base call has to run first, since the survivor def reads bodyPrefab and
            // prefabCharacterBody.
            base.InitializeCharacter();
            displayPrefab = assetBundle.LoadAsset<GameObject>(displayPrefabName);

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.name = bodyName;
            survivorDef.bodyPrefab = bodyPrefab;
            survivorDef.displayPrefab = displayPrefab;
            survivorDef.primaryColor = prefabCharacterBody.bodyColor;
            // For example, the prefix "P_" gives "P_NAME", and the lines below give
            // "P_DESCRIPTION" and the other tokens in the same way.
            survivorDef.displayNameToken = survivorTokenPrefix + "NAME";
            survivorDef.descriptionToken = survivorTokenPrefix + "DESCRIPTION";
            survivorDef.outroFlavorToken = survivorTokenPrefix + "OUTRO_FLAVOR";
            survivorDef.mainEndingEscapeFailureFlavorToken = survivorTokenPrefix + "OUTRO_FAILURE";
            survivorDef.desiredSortPosition = bodyInfo.sortPosition;
            // A null unlockable leaves the survivor available from the start.
            survivorDef.unlockableDef = characterUnlockableDef;
            Content.AddSurvivorDef(survivorDef);
        }
    }
}
