/*
 * Turns each team's group of player performance variables into one team performance variable. It
 * does this through a weighted sum whose weights are the players' partial-play shares. The prior
 * schedule pushes players into teams, and the posterior schedule pushes teams back out to players.
 */
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// Each team's performance: its players' performances weighted by how much of the game they
    /// played.
    /// </summary>
    internal class PlayerPerformancesToTeamPerformancesLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        Variable<GaussianDistribution>, GaussianWeightedSumFactor, Variable<GaussianDistribution>>
    {
        private readonly IList<IDictionary<TPlayer, Rating>> _Teams;

        public PlayerPerformancesToTeamPerformancesLayer(TrueSkillFactorGraph<TPlayer> parentGraph, IList<IDictionary<TPlayer, Rating>> teams)
            : base(parentGraph)
        {
            _Teams = teams;
        }

        public override void BuildLayer()
        {
            for (int t = 0; t < InputVariablesGroups.Count; t++)
            {
                Variable<GaussianDistribution> teamPerformance = ParentFactorGraph.VariableFactory.CreateBasicVariable("Team {0}'s performance", t);
                // The weights follow _Teams[t].Keys, and the variables follow the order the skill
                // and performance layers built them from the same dictionary. Each weight
                // therefore lines up with its own player's performance.
                List<double> weights = _Teams[t].Keys.Select(p => PartialPlay.GetPartialPlayPercentage(p)).ToList();
                AddLayerFactor(new GaussianWeightedSumFactor(teamPerformance, InputVariablesGroups[t], weights));
                OutputVariablesGroups.Add(new List<Variable<GaussianDistribution>> { teamPerformance });
            }
        }

        public override Schedule<GaussianDistribution> CreatePriorSchedule()
        {
            // Message 0 is each factor's team performance, filled from the players' performances.
            return new ScheduleSequence<GaussianDistribution>("All team performances",
                LocalFactors.Select(f => new ScheduleStep<GaussianDistribution>("Performances to team", f, 0)));
        }

        public override Schedule<GaussianDistribution> CreatePosteriorSchedule()
        {
            // Messages 1 through NumberOfMessages - 1 go back to the players. For example, a team
            // of three has four messages, so its steps are 1, 2 and 3.
            return new ScheduleSequence<GaussianDistribution>("All teams to performances",
                LocalFactors.SelectMany(f => Enumerable.Range(1, f.NumberOfMessages - 1)
                    .Select(i => new ScheduleStep<GaussianDistribution>("Team to performance", f, i))));
        }
    }
}
