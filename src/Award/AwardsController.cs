/*
 * Counts progress per collectable type and marks awards completed once the count reaches each
 * award's CollectableAmount from the config. Completed awards are stored in a set, so completing
 * an award twice has no further effect.
 */
using System.Collections.Generic;
using System.Linq;

namespace game
{
    public class AwardsController
    {
        private readonly AwardsConfig _config;
        private readonly Dictionary<AwardCollectableType, int> _progress =
            new Dictionary<AwardCollectableType, int>(new AwardCollectableTypeComparer());
        private readonly HashSet<AwardType> _completed = new HashSet<AwardType>(new AwardTypeComparer());

        public AwardsController(AwardsConfig config)
        {
            _config = config;
        }

        public int GetProgress(AwardCollectableType type)
        {
            return _progress.TryGetValue(type, out var progress) ? progress : 0;
        }

        public bool IsAwardCompleted(AwardType award)
        {
            return _completed.Contains(award);
        }

        public void AddAwardCollectableProgress(AwardCollectableType type, int amount = 1)
        {
            // Progress still accumulates with a null config, but then no award is checked.
            _progress[type] = GetProgress(type) + amount;
            var awards = _config != null ? _config.Awards : new List<AwardInfo>();
            // Example: with awards needing 5 and 10 and progress at 4, adding 1 completes the
            // first award and leaves the second open.
            foreach (var award in awards.Where(a => a.AwardCollectableType == type && !IsAwardCompleted(a.Name)))
            {
                if (_progress[type] >= award.CollectableAmount)
                {
                    SetAwardCompleted(award.Name);
                }
            }
        }

        public void SetAwardCompleted(AwardType award)
        {
            _completed.Add(award);
        }
    }
}
