/*
 * In-memory player profile: a set of string flags plus cursor and pending-bonus switches. Setting
 * a flag twice keeps a single entry.
 */
using System.Collections.Generic;

namespace game
{
    public class Profile
    {
        private readonly HashSet<string> _flags = new HashSet<string>();

        public bool IsSystemCursor;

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
