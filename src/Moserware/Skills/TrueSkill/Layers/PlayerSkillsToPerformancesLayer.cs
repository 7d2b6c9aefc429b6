/*
 * Creates a performance variable for every skill variable and links the two with a likelihood
 * factor of variance β². Team grouping and order are kept for the team-sum layer. It has two
 * schedules: the prior one goes from skills to performances, and the posterior one goes back from
 * performances to skills.
 */
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Factors;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// Each player's performance in this game, scattered around the skill by β.
    /// </summary>
    internal class PlayerSkillsToPerformancesLayer<TPlayer> : TrueSkillFactorGraphLayer<TPlayer,
        Variable<GaussianDistribution>, GaussianLikelihoodFactor, Variable<GaussianDistribution>>
    {
        public PlayerSkillsToPerformancesLayer(TrueSkillFactorGraph<TPlayer> parentGraph)
            : base(parentGraph)
        {
        }

        public override void BuildLayer()
        {
            double betaSquared = ParentFactorGraph.GameInfo.Beta * ParentFactorGraph.GameInfo.Beta;
            foreach (IList<Variable<GaussianDistribution>> skills in InputVariablesGroups)
            {
                var performances = new List<Variable<GaussianDistribution>>();
                foreach (Variable<GaussianDistribution> skill in skills)
                {
                    Variable<GaussianDistribution> performance = ParentFactorGraph.VariableFactory.CreateBasicVariable("{0}'s performance", skill);
                    // The performance is bound first, so message 0 goes to the performance and
                    // message 1 to the skill.
                    AddLayerFactor(new GaussianLikelihoodFactor(betaSquared, performance, skill));
                    performances.Add(performance);
                }
                OutputVariablesGroups.Add(performances);
            }
        }

        public override Schedule<GaussianDistribution> CreatePriorSchedule()
        {
            // Each step widens the skill's message by β². For example, β = 25/6 gives β² ≈ 17.36,
            // so a skill variance of 69.45 becomes a performance variance of about 86.81.
            return new ScheduleSequence<GaussianDistribution>("All skills to performances",
                LocalFactors.Select(f => new ScheduleStep<GaussianDistribution>("Skill to performance", f, 0)));
        }

        public override Schedule<GaussianDistribution> CreatePosteriorSchedule()
        {
            // Message 1 carries the game's evidence from each performance back to its skill.
            return new ScheduleSequence<GaussianDistribution>("All performances to skills",
                LocalFactors.Select(f => new ScheduleStep<GaussianDistribution>("Performance to skill", f, 1)));
        }
    }
}
