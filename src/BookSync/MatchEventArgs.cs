using System;

namespace BookSync
{
    /// <summary>
    /// Hands the settings with the changed pairs back from a match form.
    /// </summary>
    public class MatchEventArgs : EventArgs
    {
        public SBSettings Settings { get; set; }
    }
}
