namespace Assets.Scripts
{
    /// <summary>
    /// A state of the game that StateController changes to and from
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// MoveStateController activates itself and starts the spin here.
        /// </summary>
        void StartState();
        void EndState();
    }
}
