/*
 * Holds a name prefix for puzzle pieces; the component has no behavior of its own.
 */
using UnityEngine;

namespace game
{
    public class PuzzlePieceUI : MonoBehaviour
    {
        public const string PuzzlePiecePrefix = "puzzle_piece_";
    }
}
