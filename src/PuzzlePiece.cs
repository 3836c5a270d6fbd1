using System.Collections;
using PuzzleGame.Game.Piece;
using UnityEngine;

/// <summary>
/// One piece of the puzzle: a sprite cut from the mapped picture through the puzzle's atlas (the
/// cell plus the overlap on each side), with a collider, dragging, snapping and rotation. It waits
/// in the scroller until dropped on the field, where it snaps to the nearest cell, locks in its
/// own cell when upright, and joins the neighbours that keep the same offset from their cells.
/// </summary>
public class PuzzlePiece
{
    public bool locked;
    public bool onField;
    public bool moved;
    public bool isMouseDown;
    public Draggable draggable;
    public PieceRotation pieceRotation;

    private readonly Puzzle puzzle;
    private readonly int id;
    private readonly GameObject go;
    private readonly UISprite sprite;
    private readonly EasedSnap easedSnap;
    private readonly TweenAlpha darkness;
    private readonly int fieldSize;
    private PieceGroup group;
    private Vector2 coordinates;

    public PuzzlePiece(Puzzle puzzle, int id, Transform scrollerParent)
    {
        this.puzzle = puzzle;
        this.id = id;
        group = new PieceGroup(puzzle, id);

        int p = PuzzleGrid.getPiecePixelSize();
        int e = (int)(p * puzzle.getOverlap());
        fieldSize = p + 2 * e;
        UISpriteData data = new UISpriteData();
        data.name = "piece_" + id;
        data.SetRect(PuzzleGrid.indexToX(id) * fieldSize - e, TextureWizard.mappedTexture.height - (PuzzleGrid.indexToY(id) * fieldSize + p + e), fieldSize, fieldSize);
        puzzle.GetAtlas().spriteList.Add(data);

        go = new GameObject(data.name);
        go.transform.SetParent(scrollerParent, false);
        sprite = go.AddComponent<UISprite>();
        sprite.atlas = puzzle.GetAtlas();
        sprite.spriteName = data.name;
        go.AddComponent<BoxCollider>();
        draggable = go.AddComponent<Draggable>();
        draggable.Init(this);
        draggable.puzzleStack = puzzle.puzzleStack;
        easedSnap = go.AddComponent<EasedSnap>();
        easedSnap.piece = this;
        pieceRotation = go.AddComponent<PieceRotation>();
        pieceRotation.Init(this);
        darkness = go.AddComponent<TweenAlpha>();
        darkness.from = 1f;
        darkness.to = 0.6f;
        darkness.duration = 0.2f;
        darkness.enabled = false;

        SavedPiece saved = GameState.isStartedNewGame ? null : SaveGameManager.state.GetPiece(id);
        if (saved != null)
        {
            pieceRotation.SetDirection((RotationDirection)saved.rotation);
        }
        if (saved != null && saved.onField)
        {
            go.transform.SetParent(puzzle.containerField, false);
            placeAt(new Vector2(saved.x, saved.y));
            draggable.PuttedToScroller(false);
        }
        else
        {
            sprite.SetDimensions(PuzzleElement.presetPieceSizeWhenOnScroller, PuzzleElement.presetPieceSizeWhenOnScroller);
            draggable.PuttedToScroller(true);
        }
    }

    public int getID()
    {
        return id;
    }

    public GameObject getGo()
    {
        return go;
    }

    public PieceGroup getGroup()
    {
        return group;
    }

    public void setGroup(PieceGroup value)
    {
        group = value;
    }

    public Vector2 getCoordinates()
    {
        return coordinates;
    }

    /// <summary>
    /// Puts the piece on the field in the cell of the index.
    /// </summary>
    public void setCoordinates(int index)
    {
        if (!onField)
        {
            go.transform.SetParent(puzzle.containerField, true);
        }
        placeAt(PuzzleGrid.indexToCoordinates(index));
    }

    private void placeAt(Vector2 cell)
    {
        onField = true;
        coordinates = cell;
        sprite.SetDimensions(fieldSize, fieldSize);
        Vector2 position = PuzzleGrid.coordinatesToPosition(cell);
        go.transform.position = new Vector3(position.x, position.y, go.transform.position.z);
    }

    public bool isBorderPiece()
    {
        int x = PuzzleGrid.indexToX(id), y = PuzzleGrid.indexToY(id);
        return x == 0 || y == 0 || x == PuzzleGrid.X - 1 || y == PuzzleGrid.Y - 1;
    }

    public void SetDepth(int depth)
    {
        sprite.depth = depth;
    }

    /// <summary>
    /// Locks the piece when it lies upright in its own cell; it can no longer be dragged.
    /// </summary>
    public void TryToLock()
    {
        if (!locked && onField && pieceRotation.IsNormal && coordinates == PuzzleGrid.indexToCoordinates(id))
        {
            locked = true;
            draggable.disableDrag();
        }
    }

    public void PlayDarknessTween(AnimationOrTween.Direction direction)
    {
        darkness.Play(direction == AnimationOrTween.Direction.Forward);
    }

    public float GetDarknessTweenFactor
    {
        get { return darkness.tweenFactor; }
    }

    /// <summary>
    /// The group is picked up: each member keeps its distance from the pointer.
    /// </summary>
    public void pickUpAt(Vector3 pointer)
    {
        foreach (PuzzlePiece member in group.getMemberPieces())
        {
            member.draggable.offset = member.go.transform.position - pointer;
        }
    }

    public void moveTo(ref Vector3 pointer)
    {
        foreach (PuzzlePiece member in group.getMemberPieces())
        {
            member.draggable.dragTo(ref pointer);
        }
    }

    /// <summary>
    /// On the scroller a loose piece goes back into the scroller grid; on the field the group
    /// snaps to the nearest cells (or back where it was when a member would leave the grid).
    /// </summary>
    public void releaseAt(Vector3 pointer, bool droppedOnScroller)
    {
        PuzzlePiece[] members = group.getMemberPieces();
        if (droppedOnScroller && members.Length == 1)
        {
            onField = false;
            sprite.SetDimensions(PuzzleElement.presetPieceSizeWhenOnScroller, PuzzleElement.presetPieceSizeWhenOnScroller);
            draggable.PuttedToScroller(true);
            puzzle.scrollerGrid.Reposition();
        }
        else
        {
            Vector2 target = PuzzleGrid.indexToCoordinates(PuzzleGrid.closestPointIndex(go.transform.position));
            Vector2 delta = onField ? target - coordinates : Vector2.zero;
            foreach (PuzzlePiece member in members)
            {
                Vector2 cell = member.onField ? member.coordinates + delta : target;
                if (PuzzleGrid.toIndex(Mathf.RoundToInt(cell.x), Mathf.RoundToInt(cell.y)) < 0)
                {
                    delta = Vector2.zero;
                }
            }
            foreach (PuzzlePiece member in members)
            {
                Vector2 cell = member.onField ? member.coordinates + delta : target;
                if (member.go.transform.parent != puzzle.containerField)
                {
                    member.go.transform.SetParent(puzzle.containerField, true);
                }
                member.onField = true;
                member.sprite.SetDimensions(fieldSize, fieldSize);
                member.draggable.PuttedToScroller(false);
                member.easedSnap.snapTo(cell);
            }
        }

        if (!moved && members.Length == 1 && !locked && PieceRotation.IsRotationEnabled)
        {
            pieceRotation.Rotate();
        }
        AfterMove();
    }

    /// <summary>
    /// Locks, joins neighbours, orders, checks the end and saves after a piece has moved.
    /// </summary>
    private void AfterMove()
    {
        if (onField)
        {
            foreach (PuzzlePiece member in group.getMemberPieces())
            {
                member.TryToLock();
            }
            group.catchNeighbors(coordinates - PuzzleGrid.indexToCoordinates(id));
        }
        puzzle.zUpdate();
        puzzle.finished();
        SaveGameManager.UpdateAndSave();
        if (puzzle.GetBtnFilter != null)
        {
            puzzle.GetBtnFilter.ChangeStateButtonFilter();
        }
    }

    /// <summary>
    /// The piece takes its cell at once and slides there.
    /// </summary>
    public void easingStart(Vector3 from, Vector2 toWorld, float seconds, Vector2 toCoords)
    {
        coordinates = toCoords;
        Vector3 to = new Vector3(toWorld.x, toWorld.y, from.z);
        go.transform.position = from;
        easedSnap.StartCoroutine(Ease(from, to, seconds));
    }

    private IEnumerator Ease(Vector3 from, Vector3 to, float seconds)
    {
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            go.transform.position = Vector3.Lerp(from, to, t / seconds);
            yield return null;
        }
        go.transform.position = to;
    }

    /// <summary>
    /// After a turn the piece snaps to its cell again, and may now lock and join neighbours.
    /// </summary>
    public void easingRotation(Vector2 toCoords)
    {
        if (!onField)
        {
            return;
        }
        placeAt(toCoords);
        AfterMove();
    }

    public void Dispose()
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
    }
}
