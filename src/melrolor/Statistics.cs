/*
 * Receives a turn together with the throw result it produced.
 */
namespace melrolor
{
    public interface Statistics
    {
        void addTurn(Turn t, MatchRules.ThrowResult r);
    }
}
