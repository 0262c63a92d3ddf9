/*
 * The modules add content to Content's single static pack as they create it. Buff defs and
 * unlockable defs are made and added in one step, and each is returned to its caller. When the
 * game asks, ContentPacks copies the pack into the game's output.
 */
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using System;
using System.Collections;
using UnityEngine;

namespace ArmorerMod.Modules
{
    /// <summary>
    /// Collects the mod's content as the modules create it; ContentPacks hands it to the game.
    /// </summary>
    public static class Content
    {
        /// <summary>
        /// There is one pack for the whole mod, and it only reaches the game through the copy in
        /// GenerateContentPackAsync.
        /// </summary>
        internal static ContentPack contentPack = new ContentPack();

        public static void AddBodyPrefab(GameObject bodyPrefab) => contentPack.bodyPrefabs.Add(bodyPrefab);
        public static void AddMasterPrefab(GameObject masterPrefab) => contentPack.masterPrefabs.Add(masterPrefab);
        public static void AddSurvivorDef(SurvivorDef survivorDef) => contentPack.survivorDefs.Add(survivorDef);
        public static void AddSkillDef(SkillDef skillDef) => contentPack.skillDefs.Add(skillDef);
        public static void AddSkillFamily(SkillFamily skillFamily) => contentPack.skillFamilies.Add(skillFamily);
        public static void AddEntityState(Type entityState) => contentPack.entityStateTypes.Add(entityState);

        /// <summary>
        /// For example, canStack true with isDebuff true gives a stacking debuff, the way Heavy
        /// Metal is made.
        /// </summary>
        public static BuffDef CreateAndAddBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack, bool isDebuff)
        {
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = buffName;
            buffDef.iconSprite = buffIcon;
            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            contentPack.buffDefs.Add(buffDef);
            return buffDef;
        }

        public static UnlockableDef CreateAndAddUnlockableDef(string identifier, string nameToken, Sprite achievementIcon)
        {
            UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            // The identifier is kept as cachedName, which is the unlockable's name.
            unlockableDef.cachedName = identifier;
            unlockableDef.nameToken = nameToken;
            unlockableDef.achievementIcon = achievementIcon;
            contentPack.unlockableDefs.Add(unlockableDef);
            return unlockableDef;
        }
    }

    /// <summary>
    /// The provider the game collects the mod's content from.
    /// </summary>
    public class ContentPacks : IContentPackProvider
    {
        /// <summary>
        /// The provider is identified by the plugin's UID.
        /// </summary>
        public string identifier => ArmorerPlugin.MODUID;

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            // The copy happens in a single step and yield break ends the coroutine, so anything
            // added to Content afterwards is not in the output.
            ContentPack.Copy(Content.contentPack, args.output);
            yield break;
        }
    }
}
