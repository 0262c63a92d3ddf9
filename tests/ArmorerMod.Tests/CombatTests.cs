/*
 * Checks the Armorer's skills and passive buffs in combat. xUnit builds a new instance for each
 * test. So every test starts from its own Armorer and a monster-team body 10 units ahead on z,
 * with one fixed step already run. Tests fire skills through the skill locator, advance with Step,
 * and then read health lost, buff counts and recalculated stats. The expected numbers are traced
 * case by case beside each test.
 */
using ArmorerMod.Survivors.Armorer;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace ArmorerMod.Tests
{
    public class CombatTests : GameTest
    {
        private readonly CharacterBody armorer;
        private readonly CharacterBody enemy;

        public CombatTests()
        {
            armorer = SpawnArmorer();
            enemy = SpawnPlain(TeamIndex.Monster, new Vector3(0f, 0f, 10f));
            Step();
        }

        [Fact]
        public void MetalBlasterShotAndBurstDealDamageAndHeavyMetal()
        {
            Assert.True(armorer.skillLocator.primary.ExecuteIfReady());
            Step();

            // One shot costs 24.75 health and leaves 2 Heavy Metal stacks. These cut the enemy's
            // movement speed from 7, and its damage from 12, to 90%.
            Assert.Equal(24.75f, Lost(enemy), 3);
            Assert.Equal(2, enemy.GetBuffCount(ArmorerBuffs.metalDebuff));
            Assert.Equal((7f * 0.9f, 12f * 0.9f), (enemy.moveSpeed, enemy.damage));

            // Server mode is turned off before the second shot. The shot still deals the same
            // 24.75, so the total loss doubles.
            NetworkServer.active = false;
            Step(70);
            Assert.True(armorer.skillLocator.primary.ExecuteIfReady());
            Step();
            Assert.Equal(2 * 24.75f, Lost(enemy), 3);
        }

        [Fact]
        public void FragCannonPiercesWithABeamPerTwoBulkUpAndSpendsIt()
        {
            CharacterBody second = SpawnPlain(TeamIndex.Monster, new Vector3(0f, 0f, 20f));
            // With five Bulk Up stacks, the cannon hits both monsters in line, at z 10 and z 20,
            // for 4 × 55 = 220 each. The shot spends all five stacks.
            AddStacks(armorer, ArmorerBuffs.armorBuff, 5);

            Assert.True(armorer.skillLocator.secondary.ExecuteIfReady());
            Step(70);

            Assert.Equal((4 * 55f, 4 * 55f), (Lost(enemy), Lost(second)));
            Assert.Equal(0, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
        }

        [Fact]
        public void ScrapThrusterDashesForwardBlastingAlongItsPath()
        {
            CharacterBody beside = SpawnPlain(TeamIndex.Monster, new Vector3(2f, 0f, 10f));
            // The layer is read before the dash, so the test can check that the body is back on it
            // afterward.
            int layer = armorer.gameObject.layer;

            Assert.True(armorer.skillLocator.utility.ExecuteIfReady());
            Step(70);

            // The dash ends past z 15. The body at x 2, beside the path, loses a whole multiple of
            // 66, and at least one.
            Assert.True(armorer.transform.position.z > 15f);
            Assert.True(Lost(beside) >= 66f);
            Assert.Equal(0f, Lost(beside) % 66f, 3);
            Assert.Equal(layer, armorer.gameObject.layer);
        }

        [Fact]
        public void AlloyedBulwarkParriesItsOwnNovaAndHealsHurtAllies()
        {
            CharacterBody ally = SpawnPlain(TeamIndex.Player, new Vector3(30f, 0f, 0f));
            // The ally starts at 500 health and gains 0.1 × 1000 = 100 from the nova, for 600.
            ally.healthComponent.health = 500f;

            Assert.True(armorer.skillLocator.special.ExecuteIfReady());
            Step();

            // One step after the special, the enemy has taken 33 damage and the Armorer holds 10
            // Bulk Up stacks and some barrier. The parry buff is already gone.
            Assert.Equal(33f, Lost(enemy), 3);
            Assert.Equal(10, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
            Assert.True(armorer.healthComponent.barrier > 0f);
            Assert.Equal(500f + 0.1f * 1000f, ally.healthComponent.health, 3);
            Assert.False(armorer.HasBuff(ArmorerBuffs.parryBuff));
        }

        [Fact]
        public void MachineCurseRagesAlliesAndDetonatesHeavyMetal()
        {
            CharacterBody ally = SpawnPlain(TeamIndex.Player, new Vector3(5f, 0f, 0f));
            enemy.healthComponent.health = 500f;
            AddStacks(enemy, ArmorerBuffs.metalDebuff, 3);
            GenericSkill special = armorer.skillLocator.special;
            // Switches the special to variant 1 of its family, the one this test calls Machine
            // Curse; Awake had set variant 0.
            special.SetBaseSkill(special.skillFamily.variants[1].skillDef);

            Assert.True(special.ExecuteIfReady());
            Step(2);

            // Allies get 1.2 × 12 = 14.4 damage and 400 barrier. The enemy loses 0.05 × 170 per
            // stack: 3 × 8.5 = 25.5, down to 474.5. It keeps 1 stack and has healing disabled.
            Assert.Equal((12f * 1.2f, 400f), (ally.damage, ally.healthComponent.barrier));
            Assert.Equal(500f - 0.05f * 170f * 3, enemy.healthComponent.health, 3);
            Assert.Equal(1, enemy.GetBuffCount(ArmorerBuffs.metalDebuff));
            Assert.True(enemy.HasBuff(RoR2Content.Buffs.HealingDisabled));
        }

        [Fact]
        public void HitsBuildBulkUpIntoArmorAndAttackSpeed()
        {
            CharacterBody second = SpawnArmorer();
            // One 5-damage hit gives this Armorer 1 stack, and the second Armorer gets 3 directly.
            // Armor 16 and 28 differ by 12 over 2 stacks, and attack speed 1.1 and 1.3 differ by
            // 0.2. So each stack adds 6 armor and 0.1 attack speed, over a base of 10 and 1.
            Hit(armorer, 5f, enemy);
            AddStacks(second, ArmorerBuffs.armorBuff, 3);
            Step();

            Assert.Equal(1, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
            Assert.Equal((16f, 1.1f), (armorer.armor, armorer.attackSpeed));
            Assert.Equal((28f, 1.3f), (second.armor, second.attackSpeed));
        }

        [Fact]
        public void OnlyTheCannonPiercesAndWithoutBulkUpItFiresOneBeam()
        {
            CharacterBody behind = SpawnPlain(TeamIndex.Monster, new Vector3(0f, 0f, 20f));

            // The blaster does not pierce, so the body at z 20, behind the enemy, loses nothing.
            armorer.skillLocator.primary.ExecuteIfReady();
            Step(70);
            Assert.Equal(0f, Lost(behind));

            // Without Bulk Up, the cannon fires one beam of 55 that reaches both bodies. This adds
            // to the enemy's earlier 24.75.
            armorer.skillLocator.secondary.ExecuteIfReady();
            Step(70);
            Assert.Equal((24.75f + 55f, 55f), (Lost(enemy), Lost(behind)));
        }

        [Fact]
        public void HeavyMetalStopsAtFiveStacksAndWearsOff()
        {
            // Three shots of 2 stacks each would make 6, but the count stops at 5. Speed falls to
            // 7 × 0.75, which is 5% per stack, against 0.9 at 2 stacks.
            for (int shot = 0; shot < 3; shot++)
            {
                armorer.skillLocator.primary.ExecuteIfReady();
                Step(70);
            }
            Assert.Equal((5, 7f * 0.75f), (enemy.GetBuffCount(ArmorerBuffs.metalDebuff), enemy.moveSpeed));

            // After 15 × 60 steps every stack has worn off, and speed is back to 7.
            Step(15 * 60);
            Assert.Equal((0, 7f), (enemy.GetBuffCount(ArmorerBuffs.metalDebuff), enemy.moveSpeed));
        }

        [Fact]
        public void BulkUpNeedsAHitOfOnePercentAndStopsAtTen()
        {
            // A 1-damage hit gives no stack, and 12 hits of 5 stop at 10 stacks.
            Hit(armorer, 1f, enemy);
            Assert.Equal(0, armorer.GetBuffCount(ArmorerBuffs.armorBuff));

            for (int i = 0; i < 12; i++) Hit(armorer, 5f, enemy);
            Assert.Equal(10, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
        }

        [Fact]
        public void OnAClientHitsGiveNoBulkUpAndNoHurtState()
        {
            EntityStateMachine body = EntityStateMachine.FindByCustomName(armorer.gameObject, "Body");

            // With server mode off, a 100 hit gives neither a stack nor HurtState. With it turned
            // back on, the same hit gives both.
            NetworkServer.active = false;
            Hit(armorer, 100f);
            Assert.Equal(0, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
            Assert.IsNotType<EntityStates.HurtState>(body.state);

            NetworkServer.active = true;
            Hit(armorer, 100f);
            Assert.Equal(1, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
            Assert.IsType<EntityStates.HurtState>(body.state);
        }

        [Fact]
        public void OnlyAHitOfATenthOfHealthWhileTheParryHoldsFillsBulkUp()
        {
            // With base armor 200, the final stats read 200 + 10 × 6 = 260 armor and 1 + 10 × 0.1
            // = 2 attack speed.
            armorer.baseArmor = 200f;
            armorer.RecalculateStats();

            // A hit taken before the special leaves the heal pulse inactive.
            Hit(armorer, 100f, enemy);
            Assert.False(ArmorerStaticValues.healPulseActive);

            armorer.skillLocator.special.ExecuteIfReady();
            Step();
            // While the parry holds, a 40 hit keeps the parry buff and leaves 3 stacks. The 100
            // hit that follows fills Bulk Up to 10, and one step later the parry buff is gone.
            Hit(armorer, 40f, enemy);
            Assert.True(armorer.HasBuff(ArmorerBuffs.parryBuff));
            Assert.Equal(3, armorer.GetBuffCount(ArmorerBuffs.armorBuff));

            Hit(armorer, 100f, enemy);
            Assert.Equal(10, armorer.GetBuffCount(ArmorerBuffs.armorBuff));
            Step();
            Assert.Equal((260f, 2f), (armorer.armor, armorer.attackSpeed));
            Assert.False(armorer.HasBuff(ArmorerBuffs.parryBuff));
        }

        [Fact]
        public void MachineCurseSparesEnemiesWithoutHeavyMetalAndAboveHalfHealth()
        {
            // The unmarked monster at z −10 has no Heavy Metal and must stay untouched.
            CharacterBody unmarked = SpawnPlain(TeamIndex.Monster, new Vector3(0f, 0f, -10f));
            AddStacks(enemy, ArmorerBuffs.metalDebuff, 2);
            GenericSkill special = armorer.skillLocator.special;
            special.SetBaseSkill(special.skillFamily.variants[1].skillDef);

            special.ExecuteIfReady();
            Step();

            // Two stacks detonate for 0.05 × 170 × 2 = 17. Here the enemy's health is not lowered
            // first, unlike the earlier curse test that sets it to 500, and its healing stays
            // enabled.
            Assert.Equal(17f, Lost(enemy), 3);
            Assert.False(enemy.HasBuff(RoR2Content.Buffs.HealingDisabled));
            Assert.Equal((0f, 0), (Lost(unmarked), unmarked.GetBuffCount(ArmorerBuffs.metalDebuff)));
        }
    }
}
