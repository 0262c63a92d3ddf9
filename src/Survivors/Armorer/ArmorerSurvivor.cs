using ArmorerMod.Characters.Survivors.Armorer.Content;
using ArmorerMod.Modules;
using ArmorerMod.Modules.Characters;
using ArmorerMod.Survivors.Armorer;
using ArmorerMod.Survivors.Armorer.Components;
using ArmorerMod.Survivors.Armorer.SkillStates;
using EntityStates;
using R2API;
using RoR2;
using RoR2.Skills;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;

namespace ArmorerMod.Survivors.Armorer
{
    /// <summary>
    /// Builds the Armorer body, skills, skins and AI, and attaches the stat and damage hooks for
    /// the Heavy Metal passive, the metal debuff and rage.
    /// </summary>
    public class ArmorerSurvivor : SurvivorBase<ArmorerSurvivor>
    {

        public override string assetBundleName => "ArmorerBundle";

        //the name of the body prefab - be sure to have "Body" at the end if you're working on a fresh model
        public override string bodyName => "ArmorerBody";

        //name of the ai master for vengeance and goobo. leave this directly as is unless you have a specific reason to change it
        public override string masterName => "ArmorerMonsterMaster";

        //the names of the prefabs you set up in unity that we will use to build your character
        public override string modelPrefabName => "mdlArmorer";
        public override string displayPrefabName => "ArmorerDisplay";

        /// <summary>
        /// Every token is built from this prefix, and the damage hook compares against
        /// Armorer_PREFIX + "NAME" as a literal. Changing it means changing both.
        /// </summary>
        public const string Armorer_PREFIX = "Zendaza_Armorer_";
        public float radius = 20f;
        //used when building your character's Prefab in code and also when automatically registering your displayrule for ItemDisplays
        public override string survivorTokenPrefix => Armorer_PREFIX;
        /// <summary>
        /// These are overwritten on each stat recalculation of any body, so they hold only the last
        /// computed values.
        /// </summary>
        public int buffstacks;
        public float metalCount;
        public float metalSlow;
        public float metalWeaken;
        public float rageDamage;
        public TeamFilter teamFilter;
        //your character's info here
        public override BodyInfo bodyInfo => new BodyInfo
        {
            bodyName = bodyName,
            bodyNameToken = Armorer_PREFIX + "NAME",
            subtitleNameToken = Armorer_PREFIX + "SUBTITLE",

            characterPortrait = assetBundle.LoadAsset<Texture>("texArmorerIcon"),
            bodyColor = Color.white,
            sortPosition = 100,

            crosshair = Asset.LoadCrosshair("Standard"),
            podPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/SurvivorPod"),

            maxHealth = 170f,
            healthRegen = 1f,
            armor = 10f,

            jumpCount = 1,

            damage = 11f,
            damageGrowth = 2.2f
        };

        // A list of the renderers to make custom models for in CharacterModelHook.ApplyCustomModels(). Do not instantiate this as one, only set this, as SurvivorBase<T> turns this into an array for you.
        public override CustomRendererInfo[] customRendererInfos => new CustomRendererInfo[]{
                new CustomRendererInfo
                {
                    childName = "Body"
                },
 
                new CustomRendererInfo
                {
                    childName = "Backpack"
                },
                new CustomRendererInfo
                {
                    childName = "BackpackGlow_01"
                },
                new CustomRendererInfo
                {
                    childName = "BackpackGlow_02"
                },
                                new CustomRendererInfo
                {
                    childName = "BackpackGlow_03"
                },
                new CustomRendererInfo
                {
                    childName = "Spear"
                },
                                new CustomRendererInfo
                {
                    childName = "Spear_Glow01"
                },
                new CustomRendererInfo
                {
                    childName = "Spear_Xi"
                },
                                new CustomRendererInfo
                {
                    childName = "Eyes"
                },
                                                new CustomRendererInfo
                {
                    childName = "Feathers"
                },

        };

        public override UnlockableDef characterUnlockableDef => ArmorerUnlockables.characterUnlockableDef;

        public override ItemDisplaysBase itemDisplays => new ArmorerItemDisplays();

        public override AssetBundle assetBundle { get; protected set; }
        public override GameObject bodyPrefab { get; protected set; }
        public override CharacterBody prefabCharacterBody { get; protected set; }
        public override GameObject characterModelObject { get; protected set; }
        public override CharacterModel prefabCharacterModel { get; protected set; }
        public override GameObject displayPrefab { get; protected set; }

        /// <summary>
        /// Damage types register here, before InitializeCharacter sets up the states that may use
        /// them.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ArmorerDamageTypes.Init();
        }

        //method to load assets and read from them to set struct values within the character
        public override void InitializeCharacter()
        {
            // Unlockables come first because the skins and the alternate special below read their
            // UnlockableDefs during this same method.
            ArmorerUnlockables.Init();
            base.InitializeCharacter();
            ArmorerConfig.Init();
            ArmorerStates.Init();
            ArmorerTokens.Init();
            // Assets and buffs load from the bundle before skills, skins and hooks, which all use
            // ArmorerAssets, ArmorerBuffs or assetBundle.
            ArmorerAssets.Init(assetBundle);
            ArmorerBuffs.Init(assetBundle);

            // The state machines must exist before skills are created, because skill defs name
            // "Weapon", "Weapon2" and "Body" as activation machines.
            InitializeEntityStateMachines();
            InitializeSkills();
            InitializeSkins();
            InitializeCharacterMaster();

            AdditionalBodySetup();

            // Hooks are attached last and only once per InitializeCharacter call. A second call
            // would subscribe every handler twice.
            AddHooks();
        }

        private void AdditionalBodySetup()
        {
            AddHitboxes();

            bodyPrefab.AddComponent<ArmorerWeaponComponent>();
        } 

        public void AddHitboxes()
        {
        }

        //method to make entity state machines.
        public override void InitializeEntityStateMachines()
        {
            //clear the existing state machines from your cloned body (probably commando, but possibly not) - probably keep this unless you're doing something wild
            Prefabs.ClearEntityStateMachines(bodyPrefab);

            //the main "Body" state machine controls movement and the idle state
            //AddMainEntityStateMachine is a function in Prefabs that takes a bodyPrefab, the name of the state machine, the type of the entitystates it will be executing and referencing, and the state it should default to (Idle, which does not require a type) as its parameters
            Prefabs.AddMainEntityStateMachine(bodyPrefab, "Body", typeof(GenericCharacterMain), typeof(SpawnTeleporterState));

            //the "weapon" state machine is used for primary attacks because of how it interrupts
            //AddEntityStateMachine is a function in Prefabs that takes a bodyPrefab, the name of the state machine, and the type of the entitystates it will be executing and referencing
            Prefabs.AddEntityStateMachine(bodyPrefab, "Weapon");
            // The secondary and both specials run on Weapon2, so they can fire while the primary
            // occupies "Weapon". They still interrupt each other by priority.
            Prefabs.AddEntityStateMachine(bodyPrefab, "Weapon2");
        }


        //method to extrapolate out and initialize your skills from your assetbundle
        public override void InitializeSkills()
        {
            Skills.ClearGenericSkills(bodyPrefab);//remove any skills from the cloned body. probably keep this in but im not sure
            AddPassiveSkill();
            AddPrimarySkills();
            AddSecondarySkills();
            AddUtilitySkills();
            AddSpecialSkills();

            // This is added after ClearEntityStateMachines has already run, so it survives.
            // HealPulse is both the initial and the main state, so the machine keeps returning to
            // it.
            EntityStateMachine entityStateMachine = bodyPrefab.AddComponent<EntityStateMachine>();
            entityStateMachine.customName = "PassiveHealing";
            entityStateMachine.initialStateType = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.HealPulse));
            entityStateMachine.mainStateType = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.HealPulse));
        }

        private void AddPassiveSkill()
        {
            // The passive is a one-entry family with no activation state. It only displays the
            // name, description and icon.
            GenericSkill passiveSkill = Skills.CreateGenericSkillWithSkillFamily(bodyPrefab, "PassiveSkill", false);

            SkillDef passiveSkillDef = Skills.CreateSkillDef(new SkillDefInfo
            {
                skillName = "Heavy Metal",
                skillNameToken = Armorer_PREFIX + "PASSIVE_NAME",
                skillDescriptionToken = Armorer_PREFIX + "PASSIVE_DESCRIPTION",
                skillIcon = assetBundle.LoadAsset<Sprite>("HeavyMetalIcon"),
                mustKeyPress = false
            });

            Skills.AddSkillsToFamily(passiveSkill.skillFamily, passiveSkillDef);
        }

        private void AddPrimarySkills()
        {
            GenericSkill primary1 = Skills.CreateGenericSkillWithSkillFamily(bodyPrefab, SkillSlot.Primary, false);
            SteppedSkillDef primarySkillDef1 = Skills.CreateSkillDef<SteppedSkillDef>(new SkillDefInfo
            (
                "ArmorerBlaster",
                Armorer_PREFIX + "PRIMARY_BLASTER_NAME",
                Armorer_PREFIX + "PRIMARY_BLASTER_DESCRIPTION",
                assetBundle.LoadAsset<Sprite>("MetalBlasterIcon"),
                new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.Blaster)),
                "Weapon",
                true
            ));

            // The primary alternates between two steps. The step resets if the next use comes more
            // than 0.5 s after the last.
            primarySkillDef1.stepCount = 2;
            primarySkillDef1.stepGraceDuration = 0.5f;

            Skills.AddPrimarySkills(bodyPrefab, primarySkillDef1);

        }

        private void AddSecondarySkills()
        {
            GenericSkill secondary1 = Skills.CreateGenericSkillWithSkillFamily(bodyPrefab, SkillSlot.Secondary, false);
            var secondarySkillDef1 = Skills.CreateSkillDef(new SkillDefInfo
            {
                skillName = "ArmorerGun",
                skillNameToken = Armorer_PREFIX + "SECONDARY_GUN_NAME",
                skillDescriptionToken = Armorer_PREFIX + "SECONDARY_GUN_DESCRIPTION",
                skillIcon = assetBundle.LoadAsset<Sprite>("FragCannonIcon"),

                activationState = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.SuperDreadnoughtRailCannonGustavMax)),
                activationStateMachineName = "Weapon2",
                interruptPriority = InterruptPriority.Skill,

                baseRechargeInterval = 4f,
                baseMaxStock = 1,

                rechargeStock = 1,
                requiredStock = 1,
                stockToConsume = 1,

                resetCooldownTimerOnUse = false,
                fullRestockOnAssign = true,
                dontAllowPastMaxStocks = false,
                mustKeyPress = false,
                beginSkillCooldownOnSkillEnd = false,

                isCombatSkill = true,
                canceledFromSprinting = false,
                cancelSprintingOnActivation = true,
                forceSprintDuringState = false,
            });

            Skills.AddSecondarySkills(bodyPrefab, secondarySkillDef1);
        }

        private void AddUtilitySkills()
        {
            GenericSkill utility1 = Skills.CreateGenericSkillWithSkillFamily(bodyPrefab, SkillSlot.Utility, false);
            var utilitySkillDef1 = Skills.CreateSkillDef(new SkillDefInfo
            {
                skillName = "ArmorerRoll",
                skillNameToken = Armorer_PREFIX + "UTILITY_ROLL_NAME",
                skillDescriptionToken = Armorer_PREFIX + "UTILITY_ROLL_DESCRIPTION",
                skillIcon = assetBundle.LoadAsset<Sprite>("ScrapThrusterIcon"),

                activationState = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.Thruster)),
                activationStateMachineName = "Body",
                interruptPriority = InterruptPriority.PrioritySkill,

                baseRechargeInterval = 7f,
                baseMaxStock = 1,

                rechargeStock = 1,
                requiredStock = 1,
                stockToConsume = 1,

                resetCooldownTimerOnUse = false,
                fullRestockOnAssign = true,
                dontAllowPastMaxStocks = false,
                mustKeyPress = false,
                beginSkillCooldownOnSkillEnd = false,

                isCombatSkill = true,
                canceledFromSprinting = false,
                cancelSprintingOnActivation = false,
                forceSprintDuringState = true,
            });

            Skills.AddUtilitySkills(bodyPrefab, utilitySkillDef1);
        }

        private void AddSpecialSkills()
        {
            GenericSkill special1 = Skills.CreateGenericSkillWithSkillFamily(bodyPrefab, SkillSlot.Special, false);
            var specialSkillDef1 = Skills.CreateSkillDef(new SkillDefInfo
            {
                skillName = "ArmorerBomb",
                skillNameToken = Armorer_PREFIX + "SPECIAL_BOMB_NAME",
                skillDescriptionToken = Armorer_PREFIX + "SPECIAL_BOMB_DESCRIPTION",
                skillIcon = assetBundle.LoadAsset<Sprite>("AlloyedBulwarkIcon"),

                activationState = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.PulseEmitter)),
                activationStateMachineName = "Weapon2",
                interruptPriority = InterruptPriority.Skill,

                baseRechargeInterval = 15f,
                baseMaxStock = 1,

                rechargeStock = 1,
                requiredStock = 1,
                stockToConsume = 1,

                resetCooldownTimerOnUse = false,
                fullRestockOnAssign = true,
                dontAllowPastMaxStocks = true,
                mustKeyPress = true,
                beginSkillCooldownOnSkillEnd = false,

                isCombatSkill = true,
                canceledFromSprinting = false,
                cancelSprintingOnActivation = true,
            });
            var specialSkillDef2 = Skills.CreateSkillDef(new SkillDefInfo
            {
                skillName = "ArmorerVirus",
                skillNameToken = Armorer_PREFIX + "SPECIAL_VIRUS_NAME",
                skillDescriptionToken = Armorer_PREFIX + "SPECIAL_VIRUS_DESCRIPTION",
                skillIcon = assetBundle.LoadAsset<Sprite>("MachineVirusIcon"),

                activationState = new SerializableEntityStateType(typeof(Survivors.Armorer.SkillStates.NanoMachines)),
                activationStateMachineName = "Weapon2",
                interruptPriority = InterruptPriority.Skill,

                baseRechargeInterval = 24f,
                baseMaxStock = 1,

                rechargeStock = 1,
                requiredStock = 1,
                stockToConsume = 1,

                resetCooldownTimerOnUse = false,
                fullRestockOnAssign = true,
                dontAllowPastMaxStocks = false,
                mustKeyPress = true,
                beginSkillCooldownOnSkillEnd = false,

                isCombatSkill = true,
                canceledFromSprinting = false,
                cancelSprintingOnActivation = false,
            });

            Skills.AddSpecialSkills(bodyPrefab, specialSkillDef1);
            // The second special appears only once altSpecialUnlockableDef is unlocked.
            Skills.AddUnlockableSpecialSkill(bodyPrefab, specialSkillDef2, ArmorerUnlockables.altSpecialUnlockableDef);
        }

        //Skins for the character. skins are used to change the appearance of the character in-game. usually used for visual variety
        public override void InitializeSkins()
        {
            ModelSkinController skinController = prefabCharacterModel.gameObject.AddComponent<ModelSkinController>();
            ChildLocator childLocator = prefabCharacterModel.GetComponent<ChildLocator>();
            CharacterModel.RendererInfo[] defaultRenderers = prefabCharacterModel.baseRendererInfos;

            List<SkinDef> skins = new List<SkinDef>();

            #region DefaultSkin
            //this creates a SkinDef with all default fields
            SkinDef defaultSkin = Skins.CreateSkinDef("DEFAULT_SKIN",
                assetBundle.LoadAsset<Sprite>("texMainSkin"),
                defaultRenderers,
                prefabCharacterModel.gameObject, null);

            //add new skindef to our list of skindefs. this is what we'll be passing to the SkinController
            skins.Add(defaultSkin);       
            #endregion



            #region mastery
            SkinDef masterySkin = Skins.CreateSkinDef(Armorer_PREFIX + "Phoenix",
            assetBundle.LoadAsset<Sprite>("texMasteryAchievement"),
            defaultRenderers,
            prefabCharacterModel.gameObject,
            ArmorerUnlockables.masterySkinUnlockableDef);
            // Ten entries, one for each renderer in customRendererInfos.
            masterySkin.meshReplacements = Skins.getMeshReplacements(assetBundle, defaultRenderers,
            new string[10]);


            // Indices 0-9 follow the order of customRendererInfos above. Adding or reordering a
            // renderer shifts every index in both skins.
            masterySkin.rendererInfos[0].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossBodyAndFeathersAlt"); // body
            masterySkin.rendererInfos[1].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossBackpackAlt");  //backpack
            masterySkin.rendererInfos[2].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossGlow1Alt");  //backpackGlow1
            masterySkin.rendererInfos[3].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossGlow2Alt");  //backpackGlow2
            masterySkin.rendererInfos[4].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_glow3"); //backpackGlow3
            masterySkin.rendererInfos[5].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossSpearAlt"); //spear
            masterySkin.rendererInfos[6].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_spear glow"); //spear-glow
            masterySkin.rendererInfos[7].defaultMaterial = Materials.LoadMaterial(assetBundle, "matArmorerAlt"); // spearhead
            masterySkin.rendererInfos[8].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossEyesAlt"); // glowing eyes
            masterySkin.rendererInfos[9].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossBodyAndFeathersAlt");  /// feather things that the head is made out of
           
         
            SkinDef grandMasterySkin = Skins.CreateSkinDef(Armorer_PREFIX + "Quetzalcoatl",
            assetBundle.LoadAsset<Sprite>("texGrandMasterySkin"),
            defaultRenderers,
            prefabCharacterModel.gameObject,
            ArmorerUnlockables.grandMasterySkinUnlockableDef);

            grandMasterySkin.meshReplacements = Skins.getMeshReplacements(assetBundle, defaultRenderers,
            new string[10]);
            // Same index order as the mastery skin above.
            grandMasterySkin.rendererInfos[0].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_glow3Alt2");
            grandMasterySkin.rendererInfos[1].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultreBossBackpackAlt2");
            grandMasterySkin.rendererInfos[2].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossEyesAlt2");
            grandMasterySkin.rendererInfos[3].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_glow3Alt2");
            grandMasterySkin.rendererInfos[4].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_glow3Alt2");
            grandMasterySkin.rendererInfos[5].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossSpearAlt2");
            grandMasterySkin.rendererInfos[6].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_spearglowalt2");
            grandMasterySkin.rendererInfos[7].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBoss_glow3Alt2");
            grandMasterySkin.rendererInfos[8].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossEyesAlt2");
            grandMasterySkin.rendererInfos[9].defaultMaterial = Materials.LoadMaterial(assetBundle, "VultureBossFeatherAlt2");

            //add new skindef to our list of skindefs. this is what we'll be passing to the SkinController
            skins.Add(masterySkin);
            skins.Add(grandMasterySkin);

            #endregion

            // The default skin stays at index 0, and the mastery and grand mastery skins follow in
            // that order.
            skinController.skins = skins.ToArray();

        }

        //Character Master is what governs the AI of your character when it is not controlled by a player (artifact of vengeance, goobo)
        public override void InitializeCharacterMaster()
        {
            // The AI master is built from the finished body prefab, so it runs after skills and
            // skins.
            ArmorerAI.Init(bodyPrefab, masterName);
        }

        //register any hooks here
        private void AddHooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        public static void GlobalEventManager_onServerDamageDealt(DamageReport damageReport)
        {
            // The passive reacts to the Armorer being hit, so the name check and the buffs below
            // all apply to the body that took the damage.
            CharacterBody victimBody = damageReport.victimBody;
            // The check runs only on the server. The literal equals Armorer_PREFIX + "NAME", so it
            // has to change if the prefix does.
            if (NetworkServer.active && victimBody.baseNameToken == "Zendaza_Armorer_NAME")
            {
                // One percent of fullCombinedHealth: at 170 max health and no shield, any hit of
                // 1.7 or more grants a stack.
                float damageThreshold = ((victimBody.healthComponent.fullCombinedHealth) * .01f);
                
                if (damageReport.damageDealt >= damageThreshold)
                {
                    // The huge duration keeps the stack for the rest of the run in practice. The
                    // last argument caps this call at 10 stacks.
                    victimBody.AddTimedBuff(ArmorerBuffs.armorBuff, 9999999, 10);

                }
                // Ten percent of fullCombinedHealth: at 170 max health a hit must deal 17 or more
                // to reach the parry branch.
                float healthThreshold = ((victimBody.healthComponent.fullCombinedHealth) * .1f);

                if (damageReport.damageDealt >= healthThreshold)
                {
                    if (victimBody.HasBuff(ArmorerBuffs.parryBuff))
                    {
                        // Armor is scaled down by 100 for HealPulse to read, so 70 armor gives
                        // 0.7. The flag is static and is shared by every body running HealPulse.
                        ArmorerStaticValues.healAmount = victimBody.armor / 100;
                        ArmorerStaticValues.healPulseActive = true;
                        // Ten calls, each capped at 10 stacks, fill armorBuff to its cap in one
                        // hit, whatever the count was before.
                        for (int i = 0; i < 10; i++)
                        {
                            victimBody.AddTimedBuff(ArmorerBuffs.armorBuff, 100000000, 10);
                        }
                    }
                }
                // This goes into a single static field, so it holds the stack count of whichever
                // Armorer was hit most recently.
                ArmorerStaticValues.Buffstacks = victimBody.GetBuffCount(ArmorerBuffs.armorBuff);

            }

        }

        /// <summary>
        /// Each armorBuff stack adds 6 armor and 0.1 to baseAttackSpeedAdd. At the 10-stack cap
        /// that is +60 armor and +1.0. The count is sender's own.
        /// </summary>
        public void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender.HasBuff(ArmorerBuffs.armorBuff))
            {
                buffstacks = sender.GetBuffCount(ArmorerBuffs.armorBuff);
                args.armorAdd += (6 * buffstacks);

                args.baseAttackSpeedAdd += buffstacks / 10f;
            }
        }

        /// <summary>
        /// orig runs first, so these multipliers scale the final computed moveSpeed and damage
        /// rather than the base values.
        /// </summary>
        private void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            orig.Invoke(self);
            if (self.HasBuff(ArmorerBuffs.metalDebuff))
            {
                metalCount = self.GetBuffCount(ArmorerBuffs.metalDebuff);
                // The multiplier is 1 - stacks/20. One stack gives 0.95 and five give 0.75. At 20
                // stacks it would reach 0 and go negative beyond that.
                float adjustedMetal = 1 - metalCount / 20;

                

                metalSlow = adjustedMetal;
                metalWeaken = adjustedMetal;

                self.moveSpeed *= metalSlow;
                self.damage *= metalWeaken;

                // The cap applies only after the multiplier is used. A recalculation with 6 stacks
                // therefore still applies 0.7 before the count drops to 5.
                if(self.GetBuffCount(ArmorerBuffs.metalDebuff) > 5)
                {
                    self.SetBuffCount(ArmorerBuffs.metalDebuff.buffIndex, 5);
                }
            }
            if (self.HasBuff(ArmorerBuffs.rageBuff))
            {
                // This applies after the metal penalty, so both multiply together: five metal
                // stacks plus rage give 0.75 × 1.2 = 0.9 damage.
                self.damage *= 1.2f;
            }
        }
    }
}
