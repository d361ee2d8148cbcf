/*
 * Asset holding a list of AwardInfo entries, created from the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    [CreateAssetMenu(fileName = "AwardsConfig", menuName = "Awards Config", order = 53)]
    public class AwardsConfig : ScriptableObject
    {
        public List<AwardInfo> Awards;
    }
}
