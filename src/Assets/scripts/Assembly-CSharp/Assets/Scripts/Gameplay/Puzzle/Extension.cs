namespace Extension
{
    /// <summary>PuzzlePiece.cs imports this namespace; nothing it uses comes from it.</summary>
    internal static class NamespaceMarker
    {
    }
}
