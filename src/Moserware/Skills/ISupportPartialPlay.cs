namespace Moserware.Skills
{
    /// <summary>
    /// Interface that defines which percentage of a game a player is allowed to play.
    /// </summary>
    public interface ISupportPartialPlay
    {
        /// <summary>
        /// Gets the percentage that an implemented class is allowed to play (default: 1.0).
        /// </summary>
        /// <value>The valid "number" is in the range [0..1.0]</value>
        double PartialPlayPercentage {get;}
    }
}
