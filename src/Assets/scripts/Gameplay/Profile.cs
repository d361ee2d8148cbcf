using System.Collections.Generic;

namespace game
{
    /// <summary>The player's flags and settings, kept for the whole run.</summary>
    public class Profile
    {
        private readonly HashSet<string> _flags = new HashSet<string>();

        public bool IsSystemCursor;

        /// <summary>A bonus level won and not played yet.</summary>
        public bool PendingBonus;

        public bool HasFlag(string flagId)
        {
            return _flags.Contains(flagId);
        }

        public void SetFlag(string flagId)
        {
            _flags.Add(flagId);
        }

        public bool HasPendingBonus()
        {
            return PendingBonus;
        }
    }
}
