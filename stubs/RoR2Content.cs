// Stand-in for the game's (RoR2) content loading: the definitions a mod hands over, the
// providers the game collects, the indexes and catalogs it builds from them, its own buffs,
// blank legacy resources, and the language's strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RoR2.ContentManagement;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public class BuffDef : ScriptableObject
    {
        public BuffIndex buffIndex = BuffIndex.None;
        public Sprite iconSprite;
        public Color buffColor;
        public bool canStack, isDebuff;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName, nameToken;
        public Sprite achievementIcon;
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject bodyPrefab, displayPrefab;
        public Color primaryColor;
        public string displayNameToken, descriptionToken, outroFlavorToken, mainEndingEscapeFailureFlavorToken;
        public float desiredSortPosition;
        public UnlockableDef unlockableDef;
    }

    public class SkinDef : ScriptableObject
    {
        public string nameToken;
        public Sprite icon;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public UnlockableDef unlockableDef;

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }
    }

    public class ItemDisplayRuleSet : ScriptableObject
    {
        public KeyAssetRuleGroup[] keyAssetRuleGroups;

        public struct KeyAssetRuleGroup
        {
            public UnityEngine.Object keyAsset;
        }
    }

    public static class RoR2Content
    {
        public static class Buffs
        {
            public static readonly BuffDef HealingDisabled = new BuffDef { name = "bdHealingDisabled", isDebuff = true };
        }
    }

    public static class BodyCatalog
    {
        public static BodyIndex FindBodyIndex(string bodyName) =>
            (BodyIndex)Array.FindIndex(ContentManager.bodyPrefabs, b => b.name == bodyName);
    }

    public static class LegacyResourcesAPI
    {
        /// <summary>
        /// Any path gives a new blank asset of the requested type, named after the path, in this
        /// stub, unlike the game, which loads the asset stored under that path.
        /// </summary>
        public static T Load<T>(string path) where T : UnityEngine.Object => AssetBundle.Blank<T>(path);
    }

    /// <summary>The game's strings by token; a token it lacks reads as itself.</summary>
    public static class LanguageTable
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string> { ["DEFAULT_SKIN"] = "Default" };
        public static string GetString(string token) => strings.TryGetValue(token, out string text) ? text : token;
    }
}

namespace RoR2.ContentManagement
{
    public class ContentPack
    {
        public readonly List<GameObject> bodyPrefabs = new List<GameObject>(), masterPrefabs = new List<GameObject>();
        public readonly List<SurvivorDef> survivorDefs = new List<SurvivorDef>();
        public readonly List<SkillDef> skillDefs = new List<SkillDef>();
        public readonly List<SkillFamily> skillFamilies = new List<SkillFamily>();
        public readonly List<BuffDef> buffDefs = new List<BuffDef>();
        public readonly List<UnlockableDef> unlockableDefs = new List<UnlockableDef>();
        public readonly List<Type> entityStateTypes = new List<Type>();

        public static void Copy(ContentPack src, ContentPack dest)
        {
            foreach (var field in typeof(ContentPack).GetFields())
                foreach (object item in (IList)field.GetValue(src)) ((IList)field.GetValue(dest)).Add(item);
        }
    }

    public class GetContentPackAsyncArgs
    {
        public ContentPack output;
    }

    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
    }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public static event Action<AddContentPackProviderDelegate> collectContentPackProviders;

        public static GameObject[] bodyPrefabs = new GameObject[0], masterPrefabs;
        public static SurvivorDef[] survivorDefs;
        public static SkillDef[] skillDefs;
        public static SkillFamily[] skillFamilies;
        public static BuffDef[] buffDefs;
        public static UnlockableDef[] unlockableDefs;
        public static Type[] entityStateTypes;

        /// <summary>Stand-in for the game's start: collects the providers, loads their content
        /// beside the game's own, gives buffs and bodies their indexes and registers the
        /// achievements of the providers' assemblies.</summary>
        public static void LoadContent()
        {
            var pack = new ContentPack();
            pack.buffDefs.Add(RoR2Content.Buffs.HealingDisabled);
            var providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(providers.Add);
            foreach (IContentPackProvider provider in providers)
            {
                // In this stub every provider writes into one shared pack, which already holds the
                // game's own buff. The game gives each provider its own output pack.
                IEnumerator loading = provider.GenerateContentPackAsync(new GetContentPackAsyncArgs { output = pack });
                // In this stub each provider's enumerator runs to its end at once, one provider
                // after another. The game steps content loading across frames.
                while (loading.MoveNext()) { }
            }
            bodyPrefabs = pack.bodyPrefabs.ToArray();
            masterPrefabs = pack.masterPrefabs.ToArray();
            survivorDefs = pack.survivorDefs.ToArray();
            skillDefs = pack.skillDefs.ToArray();
            skillFamilies = pack.skillFamilies.ToArray();
            buffDefs = pack.buffDefs.ToArray();
            unlockableDefs = pack.unlockableDefs.ToArray();
            entityStateTypes = pack.entityStateTypes.ToArray();
            for (int i = 0; i < buffDefs.Length; i++) buffDefs[i].buffIndex = (BuffIndex)i;
            for (int i = 0; i < bodyPrefabs.Length; i++) bodyPrefabs[i].GetComponent<CharacterBody>().bodyIndex = (BodyIndex)i;
            AchievementManager.Register(providers.Select(p => p.GetType().Assembly).Distinct());
        }
    }
}
