/*
 * Three event argument types that carry no data beyond EventArgs.
 */
using System;

namespace Highscores2
{
    public class GamerEventArgs : EventArgs
    {
    }

    public class HighscoreEventArgs : EventArgs
    {
    }

    public class SessionEstablishedEventArgs : EventArgs
    {
    }
}
