/*
 * Starts the graph with no input variables: it reads ratings straight from the teams. It creates
 * one skill variable per player with a prior factor on it, and groups the variables by team in
 * enumeration order for the next layer.
 */
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// One skill variable per player, grouped by team, each with its rating as a prior widened by
    /// the dynamics factor.
    /// </summary>
    internal class PlayerPriorValuesToSkillsLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        DefaultVariable<GaussianDistribution>, GaussianPriorFactor, Variable<GaussianDistribution>>
    {
        private readonly IList<IDictionary<TPlayer, Rating>> _Teams;

        public PlayerPriorValuesToSkillsLayer(TrueSkillFactorGraph<TPlayer> parentGraph, IList<IDictionary<TPlayer, Rating>> teams)
            : base(parentGraph)
        {
            _Teams = teams;
        }

        public override void BuildLayer()
        {
            double dynamicsSquared = ParentFactorGraph.GameInfo.DynamicsFactor * ParentFactorGraph.GameInfo.DynamicsFactor;
            foreach (IDictionary<TPlayer, Rating> team in _Teams)
            {
                var skills = new List<Variable<GaussianDistribution>>();
                foreach (KeyValuePair<TPlayer, Rating> player in team)
                {
                    Variable<GaussianDistribution> skill = ParentFactorGraph.VariableFactory.CreateBasicVariable("{0}'s skill", player.Key);
                    // The prior variance is σ² plus the dynamics factor squared. For example, the
                    // defaults σ = 25/3 ≈ 8.333 and τ = 25/300 ≈ 0.0833 give 69.444 + 0.00694 ≈
                    // 69.451.
                    double variance = player.Value.StandardDeviation * player.Value.StandardDeviation + dynamicsSquared;
                    AddLayerFactor(new GaussianPriorFactor(player.Value.Mean, variance, skill));
                    skills.Add(skill);
                }
                // One group per team keeps the team boundaries that the later layers sum over.
                OutputVariablesGroups.Add(skills);
            }
        }

        public override Schedule<GaussianDistribution> CreatePriorSchedule()
        {
            // Each step sends its prior to the one bound skill variable.
            return new ScheduleSequence<GaussianDistribution>("All priors",
                LocalFactors.Select(f => new ScheduleStep<GaussianDistribution>("Prior to skill", f, 0)));
        }
    }
}
