/*
 * Initialize stores the typed singleton, loads the asset bundle from the mod assembly's folder,
 * and then runs InitializeCharacter. InitializeCharacter adds the body components, copies the
 * BodyInfo stats, attaches the model from the bundle, builds the renderer infos and the item
 * display rules, and registers the prefab with Content. The four abstract Initialize methods are
 * not called here, so the subclass decides when they run. Because T names the subclass itself,
 * instance has that subclass's type.
 */
using RoR2;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ArmorerMod.Modules.Characters
{
    /// <summary>
    /// Builds a character's body prefab from its asset bundle and bodyInfo; the character fills in
    /// its state machines, skills, skins and AI master.
    /// </summary>
    public abstract class CharacterBase<T> where T : CharacterBase<T>
    {
        /// <summary>
        /// There is one field for each T, and every call to Initialize overwrites it.
        /// </summary>
        public static T instance;

        public abstract string assetBundleName { get; }
        public abstract string bodyName { get; }
        public abstract string masterName { get; }
        public abstract string modelPrefabName { get; }
        public abstract BodyInfo bodyInfo { get; }
        public abstract CustomRendererInfo[] customRendererInfos { get; }
        public abstract ItemDisplaysBase itemDisplays { get; }

        public abstract AssetBundle assetBundle { get; protected set; }
        public abstract GameObject bodyPrefab { get; protected set; }
        public abstract CharacterBody prefabCharacterBody { get; protected set; }
        public abstract GameObject characterModelObject { get; protected set; }
        public abstract CharacterModel prefabCharacterModel { get; protected set; }

        /// <summary>
        /// Sets instance and loads the bundle from beside the mod before InitializeCharacter, which
        /// reads both.
        /// </summary>
        public virtual void Initialize()
        {
            instance = this as T;
            // The bundle file has to sit next to the mod's assembly. If the load returns null, the
            // LoadAsset calls in InitializeCharacter fail.
            assetBundle = AssetBundle.LoadFromFile(Path.Combine(Path.GetDirectoryName(typeof(T).Assembly.Location), assetBundleName));
            InitializeCharacter();
        }

        public virtual void InitializeCharacter()
        {
            BodyInfo info = bodyInfo;
            bodyPrefab = new GameObject(info.bodyName);
            bodyPrefab.AddComponent<TeamComponent>();
            prefabCharacterBody = bodyPrefab.AddComponent<CharacterBody>();
            bodyPrefab.AddComponent<HealthComponent>();
            bodyPrefab.AddComponent<CharacterMotor>();
            bodyPrefab.AddComponent<CharacterDirection>();
            bodyPrefab.AddComponent<InputBankTest>();
            bodyPrefab.AddComponent<SkillLocator>();
            bodyPrefab.AddComponent<SetStateOnHurt>();

            prefabCharacterBody.baseNameToken = info.bodyNameToken;
            prefabCharacterBody.subtitleNameToken = info.subtitleNameToken;
            prefabCharacterBody.portraitIcon = info.characterPortrait;
            prefabCharacterBody.bodyColor = info.bodyColor;
            prefabCharacterBody.defaultCrosshairPrefab = info.crosshair;
            prefabCharacterBody.preferredPodPrefab = info.podPrefab;
            prefabCharacterBody.baseMaxHealth = info.maxHealth;
            prefabCharacterBody.baseRegen = info.healthRegen;
            prefabCharacterBody.baseArmor = info.armor;
            prefabCharacterBody.baseJumpCount = info.jumpCount;
            prefabCharacterBody.baseDamage = info.damage;
            // damageGrowth becomes the damage the body gains with each level.
            prefabCharacterBody.levelDamage = info.damageGrowth;

            // The model from the bundle becomes the body's child; each custom renderer info names
            // the model's child that holds that renderer, and keeps its place in the order.
            characterModelObject = assetBundle.LoadAsset<GameObject>(modelPrefabName);
            characterModelObject.transform.SetParent(bodyPrefab.transform);
            bodyPrefab.AddComponent<ModelLocator>().modelTransform = characterModelObject.transform;
            ChildLocator childLocator = characterModelObject.GetComponent<ChildLocator>();
            prefabCharacterModel = characterModelObject.AddComponent<CharacterModel>();
            prefabCharacterModel.body = prefabCharacterBody;
            // Each custom renderer info gives one renderer info at the same index. The renderer is
            // null when the model has no ChildLocator or when the named child is missing, and
            // index 0 still maps to index 0.
            prefabCharacterModel.baseRendererInfos = customRendererInfos.Select(rendererInfo => new CharacterModel.RendererInfo
            {
                renderer = childLocator ? childLocator.FindChild(rendererInfo.childName)?.GetComponent<Renderer>() : null
            }).ToArray();
            // An empty rule set is made first so that SetItemDisplays can fill it.
            prefabCharacterModel.itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            itemDisplays.SetItemDisplays(prefabCharacterModel.itemDisplayRuleSet);

            // Content stores this same GameObject, so state machines and skills added to it later
            // are still in the pack when the game copies it.
            Content.AddBodyPrefab(bodyPrefab);
        }

        public abstract void InitializeEntityStateMachines();
        public abstract void InitializeSkills();
        public abstract void InitializeSkins();
        public abstract void InitializeCharacterMaster();
    }
}
