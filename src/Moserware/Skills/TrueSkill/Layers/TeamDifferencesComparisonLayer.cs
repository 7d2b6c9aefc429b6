using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;
using Moserware.Numerics;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// This layer computes the best places for each of the teams. For teams that
    /// tied, they'll end up with exactly the same performance.
    /// </summary>
    /// <remarks>
    /// The team ranks are listed for convenience here. Given teamRanks
    /// {1,2,2,4}, the following comparisons are generated as represented
    /// by the functions on the right hand side:
    /// team 0 beats team 1 -> isGreaterThan(performances[0], performances[1])
    /// team 1 ties team 2  -> isWithin(performances[1], performances[2])
    /// team 2 beats team 3 -> isGreaterThan(performances[2], performances[3])
    /// </remarks>
    class TeamDifferencesComparisonLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        Variable<GaussianDistribution>, GaussianFactor, DefaultVariable<GaussianDistribution>>
    {
        private readonly double _Epsilon;
        private readonly int[] _TeamRanks;

        public TeamDifferencesComparisonLayer(TrueSkillFactorGraph<TPlayer> parentGraph, int[] teamRanks)
            : base(parentGraph)
        {
            _TeamRanks = teamRanks;

            GameInfo gameInfo = ParentFactorGraph.GameInfo;
            // The draw margin depends only on game settings, so it is worked out once for every
            // factor in the layer.
            _Epsilon = DrawMargin.GetDrawMarginFromDrawProbability(gameInfo.DrawProbability, gameInfo.Beta);
        }

        public override void BuildLayer()
        {
            // Needs one more rank than there are input groups, since pair i compares rank i with
            // rank i+1; with ranks {1,2,2,4} there are three groups.
            for (int i = 0; i < InputVariablesGroups.Count; i++)
            {
                //// See if the teams drew or someone beat someone else
                bool isDraw = (_TeamRanks[i] == _TeamRanks[i + 1]);

                var difference = InputVariablesGroups[i][0];
                // Tied ranks get a within-margin factor, and different ranks get a greater-than
                // factor on the performance difference.
                GaussianFactor factor = isDraw
                    ? new GaussianWithinFactor(_Epsilon, difference)
                    : new GaussianGreaterThanFactor(_Epsilon, difference);

                AddLayerFactor(factor);
            }
        }
    }
}
