namespace Moserware.Skills
{
    /// <summary>
    /// A player known by its id; the instance itself is the key in team dictionaries.
    /// </summary>
    public class Player
    {
        public Player(object id)
        {
            Id = id;
        }

        public object Id { get; private set; }
    }
}
