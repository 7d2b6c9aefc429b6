using System;

namespace melrolor
{
    /// <summary>
    /// Enum describes the screen transition state.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// TransitionOn is the first member and so the default value of an unset ScreenState.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
