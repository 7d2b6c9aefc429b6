/*
 * Models one game as a chain of layers over the teams' ratings, runs message passing over it and
 * reads back new ratings. BuildGraph hands each layer's output variable groups to the next layer
 * as its input, so the list order in the constructor is the path the data takes. RunSchedule
 * gathers each layer's prior schedule in that order and each posterior schedule in reverse.
 * GetUpdatedRatings reads the skill variables of the first layer by team and player position.
 */
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;
using Moserware.Skills.TrueSkill.Layers;

namespace Moserware.Skills.TrueSkill
{
    /// <summary>
    /// One game as a factor graph: skills, performances, team performances, and the differences
    /// between neighbouring places with the outcome observed on them.
    /// </summary>
    internal class TrueSkillFactorGraph<TPlayer> : FactorGraph<TrueSkillFactorGraph<TPlayer>, GaussianDistribution, Variable<GaussianDistribution>>
    {
        private readonly List<FactorGraphLayerBase<GaussianDistribution>> _Layers;
        private readonly PlayerPriorValuesToSkillsLayer<TPlayer> _PriorLayer;
        private readonly List<IDictionary<TPlayer, Rating>> _Teams;

        /// <summary>
        /// The teams must already be in order of rank, best first.
        /// </summary>
        public TrueSkillFactorGraph(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams, int[] teamRanks)
        {
            GameInfo = gameInfo;
            _Teams = teams.ToList();
            // Variables made by this factory start as a Gaussian of zero precision, which has
            // infinite variance and so adds nothing when multiplied with other messages.
            VariableFactory = new VariableFactory<GaussianDistribution>(GaussianDistribution.FromPrecisionMean(0, 0));
            // Kept apart from the list so GetUpdatedRatings can reach the skill variables this
            // layer outputs.
            _PriorLayer = new PlayerPriorValuesToSkillsLayer<TPlayer>(this, _Teams);
            _Layers = new List<FactorGraphLayerBase<GaussianDistribution>>
            {
                _PriorLayer,
                new PlayerSkillsToPerformancesLayer<TPlayer>(this),
                new PlayerPerformancesToTeamPerformancesLayer<TPlayer>(this, _Teams),
                new IteratedTeamDifferencesInnerLayer<TPlayer>(this,
                    new TeamPerformancesToTeamPerformanceDifferencesLayer<TPlayer>(this),
                    new TeamDifferencesComparisonLayer<TPlayer>(this, teamRanks))
            };
        }

        public GameInfo GameInfo { get; private set; }

        public void BuildGraph()
        {
            // Null for the first layer, which gets no input groups and builds from the teams given
            // to it in the constructor.
            object lastOutput = null;
            foreach (FactorGraphLayerBase<GaussianDistribution> layer in _Layers)
            {
                if (lastOutput != null)
                {
                    layer.SetRawInputVariablesGroups(lastOutput);
                }
                layer.BuildLayer();
                lastOutput = layer.GetRawOutputVariablesGroups();
            }
        }

        /// <summary>
        /// Sends messages down the layers to the outcome, then back up to the skills.
        /// </summary>
        public void RunSchedule()
        {
            // Layers with nothing to send in a direction give null, and those are dropped; ToList
            // creates every schedule before any is visited.
            IEnumerable<Schedule<GaussianDistribution>> schedules = _Layers.Select(l => l.CreatePriorSchedule())
                .Concat(Enumerable.Reverse(_Layers).Select(l => l.CreatePosteriorSchedule()))
                .Where(s => s != null)
                .ToList();
            new ScheduleSequence<GaussianDistribution>("Full schedule", schedules).Visit();
        }

        public IDictionary<TPlayer, Rating> GetUpdatedRatings()
        {
            var result = new Dictionary<TPlayer, Rating>();
            for (int t = 0; t < _Teams.Count; t++)
            {
                int p = 0;
                foreach (TPlayer player in _Teams[t].Keys)
                {
                    // Index p restarts for each team and assumes the prior layer's groups follow
                    // _Teams and each dictionary's key order; for teams [A, B] and [C], C is read
                    // from group 1, position 0.
                    GaussianDistribution skill = _PriorLayer.OutputVariablesGroups[t][p++].Value;
                    result[player] = new Rating(skill.Mean, skill.StandardDeviation);
                }
            }
            return result;
        }
    }
}
