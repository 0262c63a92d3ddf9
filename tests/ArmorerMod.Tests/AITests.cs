/*
 * Checks the Armorer's AI in two parts. First, the ArmorerMonsterMaster prefab must carry one
 * AISkillDriver for each of the four skill slots; the slots are sorted by their enum values, so
 * the drivers' order on the prefab does not matter. Second, an instantiated monster-team master,
 * with its spawned body, must take health from a player-team body 10 units ahead on z and leave
 * the metal debuff on it, within the 5 × 60 steps it is given.
 */
using System.Linq;
using ArmorerMod.Survivors.Armorer;
using RoR2;
using RoR2.CharacterAI;
using RoR2.ContentManagement;
using UnityEngine;
using Xunit;

namespace ArmorerMod.Tests
{
    public class AITests : GameTest
    {
        [Fact]
        public void AnAIArmorerUsesItsSkillsOnItsTarget()
        {
            GameObject masterPrefab = ContentManager.masterPrefabs.Single(m => m.name == "ArmorerMonsterMaster");
            Assert.Equal(new[] { SkillSlot.Primary, SkillSlot.Secondary, SkillSlot.Utility, SkillSlot.Special },
                masterPrefab.GetComponents<AISkillDriver>().Select(d => d.skillSlot).OrderBy(s => s));

            CharacterMaster master = Track(Object.Instantiate(masterPrefab)).GetComponent<CharacterMaster>();
            master.teamIndex = TeamIndex.Monster;
            Track(master.SpawnBody(Vector3.zero).gameObject);
            CharacterBody target = SpawnPlain(TeamIndex.Player, new Vector3(0f, 0f, 10f));
            Step(5 * 60);

            Assert.True(Lost(target) > 0f);
            Assert.True(target.HasBuff(ArmorerBuffs.metalDebuff));
        }
    }
}
