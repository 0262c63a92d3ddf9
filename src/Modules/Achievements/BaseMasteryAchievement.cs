using RoR2;
using RoR2.Achievements;

namespace ArmorerMod.Modules.Achievements
{
    /// <summary>
    /// Granted when a run played as the required body ends in a win at a difficulty whose
    /// coefficient is at least the required one.
    /// </summary>
    public abstract class BaseMasteryAchievement : BaseAchievement
    {
        public abstract string RequiredCharacterBody { get; }
        public abstract float RequiredDifficultyCoefficient { get; }

        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(RequiredCharacterBody);
        }

        public override void OnBodyRequirementMet()
        {
            base.OnBodyRequirementMet();
            Run.onClientGameOverGlobal += OnClientGameOverGlobal;
        }

        public override void OnBodyRequirementBroken()
        {
            Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
            base.OnBodyRequirementBroken();
        }

        private void OnClientGameOverGlobal(Run run, RunReport runReport)
        {
            if (runReport.gameEnding && runReport.gameEnding.isWin && run.selectedDifficultyDef.scalingValue >= RequiredDifficultyCoefficient)
            {
                Grant();
            }
        }
    }
}
