// Stand-in for the game's (RoR2) masters and AI: a master spawns its body; a plain AI aims at the
// nearest body of another team and runs the first skill driver that fits.
using System.Linq;
using RoR2.CharacterAI;
using UnityEngine;

namespace RoR2
{
    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex;
        private CharacterBody body;

        public CharacterBody GetBody() => body;

        public CharacterBody SpawnBody(Vector3 position)
        {
            body = Instantiate(bodyPrefab).GetComponent<CharacterBody>();
            body.transform.position = position;
            body.teamComponent.teamIndex = teamIndex;
            return body;
        }
    }
}

namespace RoR2.CharacterAI
{
    public class AISkillDriver : MonoBehaviour
    {
        public string customName;
        public SkillSlot skillSlot;
        public float minDistance, maxDistance = float.PositiveInfinity;
        public AimType aimType;

        public enum AimType { None, AtMoveTarget, AtCurrentEnemy }
    }

    public class BaseAI : MonoBehaviour
    {
        private void FixedUpdate()
        {
            CharacterBody body = GetComponent<CharacterMaster>().GetBody();
            if (!body) return;
            CharacterBody target = CharacterBody.readOnlyInstancesList
                .Where(b => b.teamComponent.teamIndex != body.teamComponent.teamIndex && b.healthComponent.alive)
                .OrderBy(b => Vector3.Distance(b.transform.position, body.transform.position)).FirstOrDefault();
            if (!target) return;
            Vector3 toTarget = target.transform.position - body.transform.position;
            float distance = toTarget.magnitude;
            body.inputBank.aimDirection = body.characterDirection.forward = toTarget.normalized;
            // Drivers only fire skills here; the game's AI also moves the body and aims as each
            // driver's aimType says, and this stub ignores aimType.
            foreach (AISkillDriver driver in GetComponents<AISkillDriver>())
                if (driver.minDistance <= distance && distance <= driver.maxDistance && body.skillLocator.GetSkill(driver.skillSlot).ExecuteIfReady()) break;
        }
    }
}
