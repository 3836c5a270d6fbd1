/*
 * Piece rotation values equal the angle in degrees: 0, 90, 180 or 270.
 */
namespace PuzzleGame.Game.Piece
{
    public enum RotationDirection
    {
        NORMAL = 0,
        RIGHT90 = 90,
        RIGHT180 = 180,
        RIGHT270 = 270
    }
}
