// Plays the loader and the game around the mod, in the stand-in game of stubs/: BepInEx creates
// the plugin, the game loads the content it handed over and spawns the Armorer, then an enemy in
// front of it and a hurt ally beside it, and the Armorer uses each skill once.
using System;
using System.Linq;
using ArmorerMod;
using ArmorerMod.Survivors.Armorer;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

// AddComponent runs the plugin's Awake right away, so the Armorer is built and its provider is
// hooked up before LoadContent asks for the mods' content.
new GameObject("BepInEx_Manager").AddComponent<ArmorerPlugin>();
ContentManager.LoadContent();

// Single throws unless the pack holds exactly one survivor def.
SurvivorDef survivor = ContentManager.survivorDefs.Single();
CharacterBody armorer = Spawn(survivor.bodyPrefab, TeamIndex.Player, Vector3.zero);
Console.WriteLine($"{Text(survivor.displayNameToken)}: {Text(armorer.subtitleNameToken)}");
// Each slot lists its family's variants in the order they were added, and a variant with an
// unlockable gets " (locked)" from Locked.
foreach (GenericSkill skill in armorer.GetComponents<GenericSkill>())
    Console.WriteLine($"  {skill.skillName}: " + string.Join(", ", skill.skillFamily.variants.Select(v => Text(v.skillDef.skillNameToken) + Locked(v.unlockableDef))));
Console.WriteLine("  Skins: " + string.Join(", ", armorer.modelLocator.modelTransform.GetComponent<ModelSkinController>().skins.Select(s => Text(s.nameToken) + Locked(s.unlockableDef))));

var plainBody = new GameObject("PlainBody");
plainBody.AddComponent<TeamComponent>();
plainBody.AddComponent<CharacterBody>().baseMaxHealth = 500f;
plainBody.AddComponent<HealthComponent>();
CharacterBody enemy = Spawn(plainBody, TeamIndex.Monster, new Vector3(0f, 0f, 10f));
CharacterBody ally = Spawn(plainBody, TeamIndex.Player, new Vector3(5f, 0f, 0f));
// Setting health below the 500 base maximum means any heal the skills give shows up in the ally's
// line.
ally.healthComponent.health = 200f;
// These fixed steps let the spawned bodies settle before the first skill is used.
Step();

GenericSkill special = armorer.skillLocator.special;
Use(armorer.skillLocator.primary);
Use(armorer.skillLocator.secondary);
Use(armorer.skillLocator.utility);
Use(special);
// Index 1 is the second special variant, so the family needs at least two variants or this throws.
special.SetBaseSkill(special.skillFamily.variants[1].skillDef);
Use(special);

CharacterBody Spawn(GameObject prefab, TeamIndex team, Vector3 position)
{
    // Both the enemy and the ally are separate copies of plainBody, so changing one leaves the
    // other as it is.
    CharacterBody body = UnityEngine.Object.Instantiate(prefab).GetComponent<CharacterBody>();
    body.teamComponent.teamIndex = team;
    body.transform.position = position;
    return body;
}

void Use(GenericSkill skill)
{
    // ExecuteIfReady does nothing when the skill has no stock, and Step then lets the started
    // state run before the numbers are printed.
    skill.ExecuteIfReady();
    Step();
    Console.WriteLine($"{Text(skill.skillDef.skillNameToken)}: enemy {enemy.healthComponent.health:0.##} health, {enemy.GetBuffCount(ArmorerBuffs.metalDebuff)} Heavy Metal;"
        + $" Armorer {armorer.GetBuffCount(ArmorerBuffs.armorBuff)} Bulk Up, {armorer.healthComponent.barrier:0.##} barrier, {armorer.armor:0.##} armor, at {armorer.transform.position};"
        + $" ally {ally.healthComponent.health:0.##} health, {ally.healthComponent.barrier:0.##} barrier");
}

static void Step()
{
    // Time advances in 90 fixed steps, each of which moves timed states and cooldowns forward.
    for (int i = 0; i < 90; i++) Time.FixedStep();
}

static string Text(string token) => LanguageTable.GetString(token);

// The Unity Object bool conversion treats a null unlockable as false, so only gated entries are
// marked.
static string Locked(UnlockableDef unlockableDef) => unlockableDef ? " (locked)" : "";
