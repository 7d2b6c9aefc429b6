/*
 * Joins a difference layer and a comparison layer into one unit whose schedule is a loop. Each
 * pass sweeps down the chain of neighbouring team differences and back up, so every comparison's
 * truncation reaches every team. The two layers share the difference variables: the comparisons
 * read what the differences produce.
 */
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// The team differences and their comparisons. With more than two teams the comparisons are
    /// not Gaussian and share team performances, so their messages go back and forth along the
    /// chain until they settle.
    /// </summary>
    internal class IteratedTeamDifferencesInnerLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        Variable<GaussianDistribution>, GaussianFactor, Variable<GaussianDistribution>>
    {
        private readonly TeamPerformancesToTeamPerformanceDifferencesLayer<TPlayer> _DifferencesLayer;
        private readonly TeamDifferencesComparisonLayer<TPlayer> _ComparisonLayer;

        public IteratedTeamDifferencesInnerLayer(TrueSkillFactorGraph<TPlayer> parentGraph,
            TeamPerformancesToTeamPerformanceDifferencesLayer<TPlayer> differencesLayer,
            TeamDifferencesComparisonLayer<TPlayer> comparisonLayer)
            : base(parentGraph)
        {
            _DifferencesLayer = differencesLayer;
            _ComparisonLayer = comparisonLayer;
        }

        public override IEnumerable<Factor<GaussianDistribution>> UntypedFactors
        {
            get { return _DifferencesLayer.UntypedFactors.Concat(_ComparisonLayer.UntypedFactors); }
        }

        public override void BuildLayer()
        {
            // The order matters. The differences must exist before their output variables can
            // become the comparisons' inputs.
            _DifferencesLayer.SetRawInputVariablesGroups(InputVariablesGroups);
            _DifferencesLayer.BuildLayer();
            _ComparisonLayer.SetRawInputVariablesGroups(_DifferencesLayer.GetRawOutputVariablesGroups());
            _ComparisonLayer.BuildLayer();
        }

        public override Schedule<GaussianDistribution> CreatePriorSchedule()
        {
            // Pairing differences[i] with comparisons[i] depends on both lists having the same
            // count and order.
            List<Factor<GaussianDistribution>> differences = _DifferencesLayer.UntypedFactors.ToList();
            List<Factor<GaussianDistribution>> comparisons = _ComparisonLayer.UntypedFactors.ToList();
            var steps = new List<Schedule<GaussianDistribution>>();

            // Down the chain each difference passes its news to the worse team (message 2), back up
            // to the better team (message 1).
            for (int i = 0; i < differences.Count; i++)
            {
                // With three teams the down sweep runs difference 0 to team 1, then difference 1
                // to team 2. The up sweep runs difference 1 to team 1, then difference 0 to team
                // 0, so news from the last comparison reaches the first team within one pass.
                AddSteps(steps, differences[i], comparisons[i], 2);
            }
            for (int i = differences.Count - 1; i >= 0; i--)
            {
                AddSteps(steps, differences[i], comparisons[i], 1);
            }

            // The whole down-and-up sequence repeats inside a loop, which is given 0.0001 as its
            // convergence bound.
            return new ScheduleLoop<GaussianDistribution>("Team differences loop",
                new ScheduleSequence<GaussianDistribution>("Down and up the differences", steps), 0.0001);
        }

        private static void AddSteps(List<Schedule<GaussianDistribution>> steps, Factor<GaussianDistribution> difference,
            Factor<GaussianDistribution> comparison, int teamMessage)
        {
            // Message 0 refreshes the difference from both teams. The comparison then truncates
            // it, and the chosen team message carries the result back to team i or team i + 1.
            steps.Add(new ScheduleStep<GaussianDistribution>("Teams to difference", difference, 0));
            steps.Add(new ScheduleStep<GaussianDistribution>("Comparison", comparison, 0));
            steps.Add(new ScheduleStep<GaussianDistribution>("Difference to team", difference, teamMessage));
        }
    }
}
