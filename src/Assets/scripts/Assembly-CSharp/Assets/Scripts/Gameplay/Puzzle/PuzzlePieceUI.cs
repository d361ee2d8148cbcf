using UnityEngine;

namespace game
{
    public class PuzzlePieceUI : MonoBehaviour
    {
        /// <summary>The profile flag of a level's collected puzzle piece is this prefix and the level's number.</summary>
        public const string PuzzlePiecePrefix = "puzzle_piece_";
    }
}
