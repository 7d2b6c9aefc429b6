namespace Moserware.Skills
{
    /// <summary>
    /// Interface that defines what percentage a player is allowed to have the skill (sigma not mu) increased per game. 
    /// </summary>
    public interface ISupportPartialUpdate
    {
        /// <summary>
        /// Gets the percentage that an implemented class is allowed to have their sigma updated (default: 1.0).
        /// </summary>
        /// <value>The valid "number" is in the range [0..1.0]</value>
        double PartialUpdatePercentage {get;}
    }
}
