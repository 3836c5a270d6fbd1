using System.Collections;
using UnityEngine;

namespace PuzzleGame.Game.Piece
{
    /// <summary>
    /// The rotation of one piece. With rotation on, a new game turns pieces at random and a tap
    /// turns a loose piece by 90 degrees; a piece locks only when upright.
    /// </summary>
    public class PieceRotation : MonoBehaviour
    {
        public static bool IsRotationEnabled;

        public float rotationTime = 0.2f;

        private RotationDirection direction = RotationDirection.NORMAL;
        private PuzzlePiece piece;

        public RotationDirection Direction
        {
            get { return direction; }
        }

        public bool IsNormal
        {
            get { return direction == RotationDirection.NORMAL; }
        }

        public bool IsRotating { get; private set; }

        public void Init(PuzzlePiece puzzlePiece)
        {
            piece = puzzlePiece;
        }

        public void RotateRandom()
        {
            if (IsRotationEnabled)
            {
                SetDirection((RotationDirection)(Random.Range(0, 4) * 90));
            }
        }

        public void RotateToNormal()
        {
            StopAllCoroutines();
            IsRotating = false;
            SetDirection(RotationDirection.NORMAL);
        }

        public void SetDirection(RotationDirection value)
        {
            direction = value;
            transform.localRotation = Quaternion.Euler(0f, 0f, -(int)value);
        }

        /// <summary>
        /// Turns the piece clockwise by 90 degrees, then snaps it again where it lies.
        /// </summary>
        public void Rotate()
        {
            if (!IsRotating)
            {
                StartCoroutine(RotateRoutine());
            }
        }

        private IEnumerator RotateRoutine()
        {
            IsRotating = true;
            float from = -(int)direction;
            for (float t = 0f; t < rotationTime; t += Time.deltaTime)
            {
                transform.localRotation = Quaternion.Euler(0f, 0f, from - 90f * t / rotationTime);
                yield return null;
            }
            SetDirection((RotationDirection)(((int)direction + 90) % 360));
            IsRotating = false;
            if (piece.onField)
            {
                piece.getGo().GetComponent<EasedSnap>().snapAfterRotate(piece.getCoordinates());
            }
            else
            {
                SaveGameManager.UpdateAndSave();
            }
        }

        /// <summary>
        /// A tap on a loose piece turns it when rotation is on.
        /// </summary>
        void OnClick()
        {
            if (IsRotationEnabled && piece != null && !piece.locked && piece.getGroup().getMemberPieces().Length == 1
                && Puzzle.Instance != null && Puzzle.Instance.IsGamePlaying && !Puzzle.Instance.IsGameFinished)
            {
                Rotate();
            }
        }
    }
}
