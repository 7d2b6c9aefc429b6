/*
 * Specialises the generic factor-graph layer for TrueSkill: the parent graph is a
 * TrueSkillFactorGraph for the player type, values are Gaussian distributions, and the input
 * variables, factors and output variables a derived layer picks must all carry Gaussian values.
 */
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Layers
{
    /// <summary>
    /// Represents a layer in a game's <see cref="Skills.TrueSkill.TrueSkillFactorGraph{TPlayer}"/>.
    /// </summary>
    internal abstract class TrueSkillFactorGraphLayer<TPlayer, TInputVariable, TFactor, TOutputVariable>
        : FactorGraphLayer<TrueSkillFactorGraph<TPlayer>,
            GaussianDistribution,
            Variable<GaussianDistribution>,
            TInputVariable,
            TFactor,
            TOutputVariable>
        where TInputVariable : Variable<GaussianDistribution>
        where TFactor : Factor<GaussianDistribution>
        where TOutputVariable : Variable<GaussianDistribution>
    {
        /// <summary>
        /// Only hands the owning graph to the base layer; this class adds no state of its own.
        /// </summary>
        public TrueSkillFactorGraphLayer(TrueSkillFactorGraph<TPlayer> parentGraph)
            : base(parentGraph)
        {
        }
    }

}
