// Shared by the tests: the plugin loaded once as the loader and the game load it, bodies spawned
// into the stand-in game's world, its steps, and a clean world after each test.
using System;
using System.Collections.Generic;
using System.Linq;
using ArmorerMod;
using ArmorerMod.Survivors.Armorer;
using ArmorerMod.Survivors.Armorer.SkillStates;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArmorerMod.Tests
{
    /// <summary>
    /// Every test class derives from this base, and xUnit makes a new instance for each test and
    /// calls Dispose after it. The assembly attribute above runs tests one at a time, because all
    /// tests share one loaded content set and the static values that Dispose resets.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Holds each object passed through Spawn or Track so that Dispose can destroy it after the
        /// test.
        /// </summary>
        private readonly List<GameObject> spawned = new List<GameObject>();

        /// <summary>
        /// Runs once, before the first test that touches this class. The plugin component exists
        /// before ContentManager.LoadContent is called, so the load sees whatever the plugin
        /// registered.
        /// </summary>
        static GameTest()
        {
            new GameObject("BepInEx_Manager").AddComponent<ArmorerPlugin>();
            ContentManager.LoadContent();
        }

        /// <summary>
        /// Single throws unless exactly one survivor definition was loaded.
        /// </summary>
        protected static GameObject ArmorerPrefab => ContentManager.survivorDefs.Single().bodyPrefab;

        protected CharacterBody SpawnArmorer(TeamIndex team = TeamIndex.Player) => Spawn(ArmorerPrefab, team, Vector3.zero);

        /// <summary>A body with health and a team and nothing else, like the game's monsters.</summary>
        protected CharacterBody SpawnPlain(TeamIndex team, Vector3 position, float maxHealth = 1000f)
        {
            var prefab = new GameObject("PlainBody");
            prefab.AddComponent<TeamComponent>();
            prefab.AddComponent<CharacterBody>().baseMaxHealth = maxHealth;
            prefab.AddComponent<HealthComponent>();
            return Spawn(prefab, team, position);
        }

        /// <summary>
        /// Team and position are set on the copy, not on the prefab. The prefab must carry a
        /// CharacterBody, or GetComponent returns null and the next line throws.
        /// </summary>
        protected CharacterBody Spawn(GameObject prefab, TeamIndex team, Vector3 position)
        {
            GameObject instance = UnityEngine.Object.Instantiate(prefab);
            spawned.Add(instance);
            CharacterBody body = instance.GetComponent<CharacterBody>();
            body.teamComponent.teamIndex = team;
            body.transform.position = position;
            return body;
        }

        /// <summary>
        /// Use this for objects a test creates itself, so that Dispose cleans them up like spawned
        /// bodies.
        /// </summary>
        protected GameObject Track(GameObject instance)
        {
            spawned.Add(instance);
            return instance;
        }

        protected static void Step(int steps = 1)
        {
            for (int i = 0; i < steps; i++) Time.FixedStep();
        }

        /// <summary>
        /// Unity's bool conversion makes the attacker null when none is given or when the given
        /// body is already destroyed.
        /// </summary>
        protected static void Hit(CharacterBody victim, float damage, CharacterBody attacker = null) =>
            victim.healthComponent.TakeDamage(new DamageInfo { damage = damage, attacker = attacker ? attacker.gameObject : null });

        protected static void AddStacks(CharacterBody body, BuffDef buffDef, int count)
        {
            // Each call passes a 100 second duration and a cap of 10 stacks.
            for (int i = 0; i < count; i++) body.AddTimedBuff(buffDef, 100f, 10);
        }

        /// <summary>
        /// For example, a full health of 1000 and a current health of 850 gives 150.
        /// </summary>
        protected static float Lost(CharacterBody body) => body.healthComponent.fullHealth - body.healthComponent.health;

        public void Dispose()
        {
            // Afterwards the static values are put back to their starting state, and
            // NetworkServer.active is turned back on in case a test switched it off, so no test
            // depends on the one before.
            foreach (GameObject instance in spawned) UnityEngine.Object.Destroy(instance);
            ArmorerStaticValues.Buffstacks = 0;
            ArmorerStaticValues.healAmount = 0f;
            ArmorerStaticValues.healPulseActive = false;
            HealPulse.healingAchievement = false;
            NetworkServer.active = true;
        }
    }
}
