/*
 * These tests check what the shared load put into the content manager and the language table,
 * using the Armorer prefab from GameTest. One test compares the body's stats, the survivor
 * definition, the skill families and their entity states, the unlockables, the buff indices and
 * the AI master with exact expected values. Another collects every display token and requires each
 * one to resolve through LanguageTable. A third checks that each of the three skins covers the
 * model's ten renderers in the same order, and checks the materials each skin applies.
 */
using System;
using System.Linq;
using ArmorerMod.Survivors.Armorer;
using ArmorerMod.Survivors.Armorer.SkillStates;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using Xunit;

namespace ArmorerMod.Tests
{
    public class LoadTests : GameTest
    {
        /// <summary>
        /// Gives the entity state type of each variant in the skill's family, in variant order.
        /// </summary>
        private static Type[] States(GenericSkill skill) => skill.skillFamily.variants.Select(v => v.skillDef.activationState.stateType).ToArray();

        [Fact]
        public void TheGameLoadsTheArmorerContent()
        {
            CharacterBody body = ArmorerPrefab.GetComponent<CharacterBody>();
            Assert.Same(ArmorerPrefab, ContentManager.bodyPrefabs.Single(b => b.name == "ArmorerBody"));
            // The body's index must equal its position in the loaded bodyPrefabs array.
            Assert.Equal((BodyIndex)Array.IndexOf(ContentManager.bodyPrefabs, ArmorerPrefab), body.bodyIndex);
            // The order is max health, regen, armor, damage, damage per level and jump count.
            Assert.Equal(new[] { 170f, 1f, 10f, 11f, 2.2f, 1f }, new[] { body.baseMaxHealth, body.baseRegen, body.baseArmor, body.baseDamage, body.levelDamage, body.baseJumpCount });

            SurvivorDef survivor = ContentManager.survivorDefs.Single();
            Assert.Equal("ArmorerDisplay", survivor.displayPrefab.name);
            Assert.Equal(("Zendaza_Armorer_NAME", "Zendaza_Armorer_DESCRIPTION"), (survivor.displayNameToken, survivor.descriptionToken));

            SkillLocator skills = ArmorerPrefab.GetComponent<SkillLocator>();
            // The first GenericSkill on the prefab is the passive, which has one variant and no
            // slot in the SkillLocator.
            Assert.Equal("Heavy Metal", ArmorerPrefab.GetComponents<GenericSkill>()[0].skillFamily.variants.Single().skillDef.skillName);
            Assert.Equal(new[] { typeof(Blaster) }, States(skills.primary));
            Assert.Equal(new[] { typeof(SuperDreadnoughtRailCannonGustavMax) }, States(skills.secondary));
            Assert.Equal(new[] { typeof(Thruster) }, States(skills.utility));
            Assert.Equal(new[] { typeof(PulseEmitter), typeof(NanoMachines) }, States(skills.special));
            // The default special has no unlockable, and the second variant is locked behind the
            // alternate special unlockable.
            Assert.Equal(new[] { null, ArmorerUnlockables.altSpecialUnlockableDef }, skills.special.skillFamily.variants.Select(v => v.unlockableDef));
            // Five families means the passive plus the four slots checked above.
            Assert.Equal(5, ContentManager.skillFamilies.Length);

            Assert.Equal(3, ArmorerPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins.Length);
            // Each buff's index must point back to the same definition in buffDefs, which shows
            // that the buffs were registered and given indices.
            Assert.Equal(new[] { ArmorerBuffs.armorBuff, ArmorerBuffs.metalDebuff, ArmorerBuffs.parryBuff, ArmorerBuffs.rageBuff }.Select(b => ContentManager.buffDefs[(int)b.buffIndex]),
                new[] { ArmorerBuffs.armorBuff, ArmorerBuffs.metalDebuff, ArmorerBuffs.parryBuff, ArmorerBuffs.rageBuff });
            // The list must contain exactly these five state types, in this order, with nothing
            // else.
            Assert.Equal(new[] { typeof(Blaster), typeof(SuperDreadnoughtRailCannonGustavMax), typeof(Thruster), typeof(PulseEmitter), typeof(NanoMachines) }, ContentManager.entityStateTypes);
            Assert.Equal(new[] { "Zendaza_Armorer_masteryUnlockable", "Zendaza_Armorer_grandMasteryUnlockable", "Zendaza_Armorer_altSpecialUnlockable" },
                ContentManager.unlockableDefs.Select(u => u.cachedName));
            Assert.Same(ArmorerPrefab, ContentManager.masterPrefabs.Single(m => m.name == "ArmorerMonsterMaster").GetComponent<CharacterMaster>().bodyPrefab);
        }

        [Fact]
        public void EveryArmorerTokenReadsBackFromTheLanguage()
        {
            SurvivorDef survivor = ContentManager.survivorDefs.Single();
            CharacterBody body = ArmorerPrefab.GetComponent<CharacterBody>();
            // Skip(1) leaves out the default skin, so only the two unlockable skins add name
            // tokens.
            string[] tokens = new[] { survivor.displayNameToken, survivor.descriptionToken, survivor.outroFlavorToken, survivor.mainEndingEscapeFailureFlavorToken, body.subtitleNameToken, "Zendaza_Armorer_LORE" }
                .Concat(ContentManager.skillDefs.SelectMany(s => new[] { s.skillNameToken, s.skillDescriptionToken }))
                .Concat(body.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins.Skip(1).Select(s => s.nameToken))
                .Concat(ContentManager.unlockableDefs.Select(u => u.nameToken)).ToArray();

            // There are six named tokens, two per skill definition, two skin names and three
            // unlockable names. A total of 23 therefore means twelve skill tokens, which is six
            // skill definitions.
            Assert.Equal(23, tokens.Length);
            // The test counts a token as unresolved when the lookup returns the token text
            // unchanged.
            Assert.All(tokens, token => Assert.NotEqual(token, LanguageTable.GetString(token)));
            Assert.Equal(("Armorer", "Resourceful Tinkerer"), (LanguageTable.GetString(survivor.displayNameToken), LanguageTable.GetString(body.subtitleNameToken)));
            Assert.Equal("<style=cIsUtility>Agile.</style> Shoot projectile for <style=cIsDamage>150% damage</style>, which explodes for <style=cIsDamage>75% damage</style>.",
                LanguageTable.GetString("Zendaza_Armorer_PRIMARY_BLASTER_DESCRIPTION"));
        }

        [Fact]
        public void EachSkinSetsTheMaterialsOfTheTenRenderersInOrder()
        {
            CharacterModel model = ArmorerPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>();
            SkinDef[] skins = model.GetComponent<ModelSkinController>().skins;

            Assert.Equal(10, model.baseRendererInfos.Length);
            // Each skin's renderer list must match the model's base renderers one for one, so the
            // material lists below line up with the renderer at the same position.
            Assert.All(skins, skin => Assert.Equal(model.baseRendererInfos.Select(r => r.renderer), skin.rendererInfos.Select(r => r.renderer)));
            Assert.Equal(new UnlockableDef[] { null, ArmorerUnlockables.masterySkinUnlockableDef, ArmorerUnlockables.grandMasterySkinUnlockableDef }, skins.Select(s => s.unlockableDef));
            // The default skin sets no material on any renderer.
            Assert.All(skins[0].rendererInfos, r => Assert.Null(r.defaultMaterial));
            Assert.Equal(new[] { "VultureBossBodyAndFeathersAlt", "VultureBossBackpackAlt", "VultureBossGlow1Alt", "VultureBossGlow2Alt", "VultureBoss_glow3",
                "VultureBossSpearAlt", "VultureBoss_spear glow", "matArmorerAlt", "VultureBossEyesAlt", "VultureBossBodyAndFeathersAlt" },
                skins[1].rendererInfos.Select(r => r.defaultMaterial.name));
            Assert.Equal(new[] { "VultureBoss_glow3Alt2", "VultreBossBackpackAlt2", "VultureBossEyesAlt2", "VultureBoss_glow3Alt2", "VultureBoss_glow3Alt2",
                "VultureBossSpearAlt2", "VultureBoss_spearglowalt2", "VultureBoss_glow3Alt2", "VultureBossEyesAlt2", "VultureBossFeatherAlt2" },
                skins[2].rendererInfos.Select(r => r.defaultMaterial.name));
        }
    }
}
