/*
 * Takes N team performance groups in rank order and builds N - 1 difference variables. Each is
 * earlier team minus next team, built as a weighted sum with weights 1 and -1 for the comparison
 * layer to constrain.
 */
using System.Collections.Generic;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// The difference between each pair of neighbouring places, better minus worse, one per group.
    /// </summary>
    internal class TeamPerformancesToTeamPerformanceDifferencesLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        Variable<GaussianDistribution>, GaussianWeightedSumFactor, Variable<GaussianDistribution>>
    {
        public TeamPerformancesToTeamPerformanceDifferencesLayer(TrueSkillFactorGraph<TPlayer> parentGraph)
            : base(parentGraph)
        {
        }

        public override void BuildLayer()
        {
            // Four teams give three differences: 0-1, 1-2 and 2-3.
            for (int i = 0; i < InputVariablesGroups.Count - 1; i++)
            {
                Variable<GaussianDistribution> difference = ParentFactorGraph.VariableFactory.CreateBasicVariable("Team {0} less team {1}", i, i + 1);
                // Index [0] is used because each input group holds just the one team performance
                // from the previous layer.
                AddLayerFactor(new GaussianWeightedSumFactor(difference,
                    new[] { InputVariablesGroups[i][0], InputVariablesGroups[i + 1][0] }, new[] { 1.0, -1.0 }));
                OutputVariablesGroups.Add(new List<Variable<GaussianDistribution>> { difference });
            }
        }
    }
}
