using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DLC;
using UnityEngine;

/// <summary>
/// One piece in a saved game: where it lies and how it is turned.
/// </summary>
public class SavedPiece
{
    [XmlAttribute] public int id;
    [XmlAttribute] public bool onField;
    [XmlAttribute] public float x;
    [XmlAttribute] public float y;
    [XmlAttribute] public int rotation;
}

/// <summary>
/// A saved game: the picture (set alias and index in the set), the difficulty, rotation, the seed
/// of the cut, the pieces, and the completed, hint and filter flags.
/// </summary>
public class SavedGameFile
{
    public string packageCode = string.Empty;
    public int image;
    public int difficulty;
    public bool rotation;
    public bool completed;
    public int seed;
    public bool hintVisible;
    public bool filterEnabled;
    public List<SavedPiece> pieces = new List<SavedPiece>();

    private readonly Dictionary<int, PuzzlePiece> livePieces = new Dictionary<int, PuzzlePiece>();

    /// <summary>
    /// Draws the seed of a new game's cut; a continued game keeps the seed it was cut with.
    /// </summary>
    public void ResetSeed()
    {
        if (seed == 0)
        {
            seed = Random.Range(1, int.MaxValue);
        }
    }

    public void AddPiece(int id, PuzzlePiece piece)
    {
        livePieces[id] = piece;
    }

    public SavedPiece GetPiece(int id)
    {
        return pieces.Find(piece => piece.id == id);
    }

    /// <summary>
    /// Takes the place and rotation of every piece of the game being played.
    /// </summary>
    public void UpdatePieces()
    {
        if (livePieces.Count == 0)
        {
            return;
        }
        pieces = new List<SavedPiece>();
        foreach (KeyValuePair<int, PuzzlePiece> pair in livePieces)
        {
            Vector2 cell = pair.Value.getCoordinates();
            pieces.Add(new SavedPiece
            {
                id = pair.Key,
                onField = pair.Value.onField,
                x = cell.x,
                y = cell.y,
                rotation = (int)pair.Value.pieceRotation.Direction
            });
        }
    }
}

/// <summary>
/// Saved games, one file for each picture and difficulty in the local folder's SavedGames.
/// The state is the game of the picture and mode chosen in GameState.
/// </summary>
public static class SaveGameManager
{
    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SavedGameFile));

    public static SavedGameFile state = new SavedGameFile();

    private static string Folder
    {
        get { return FileUtils.CombinePath(Location.Local, "SavedGames"); }
    }

    private static string FilePath(SavedGameFile game)
    {
        return FileUtils.CombinePath(Folder, game.packageCode + "_" + game.image + "_" + game.difficulty + ".xml");
    }

    private static SavedGameFile CurrentGame()
    {
        SavedGameFile game = new SavedGameFile();
        PictureSet set = Content.GetActivePictureSet();
        Picture picture = set != null ? set.GetAvailablePicture(GameState.GetIndex()) : null;
        if (picture != null)
        {
            game.packageCode = picture.PictureSetAlias;
            game.image = picture.IndexInPictureSet;
        }
        game.difficulty = GameState.Mode;
        game.rotation = GameState.GetRotation();
        return game;
    }

    /// <summary>
    /// Reads the saved game of the current picture and mode, or starts an empty one.
    /// </summary>
    public static SavedGameFile GetState()
    {
        SavedGameFile game = CurrentGame();
        SavedGameFile saved = Read(FilePath(game));
        state = saved ?? game;
        return state;
    }

    /// <summary>
    /// Drops the saved game of the current picture and mode.
    /// </summary>
    public static void Reset()
    {
        state = CurrentGame();
        string path = FilePath(state);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void Save()
    {
        if (string.IsNullOrEmpty(state.packageCode))
        {
            return;
        }
        Directory.CreateDirectory(Folder);
        using (FileStream stream = File.Create(FilePath(state)))
        {
            serializer.Serialize(stream, state);
        }
    }

    public static void UpdateAndSave()
    {
        state.UpdatePieces();
        Save();
    }

    public static List<SavedGameFile> LoadSavedGamesList()
    {
        List<SavedGameFile> games = new List<SavedGameFile>();
        if (Directory.Exists(Folder))
        {
            foreach (string path in Directory.GetFiles(Folder, "*.xml"))
            {
                SavedGameFile game = Read(path);
                if (game != null)
                {
                    games.Add(game);
                }
            }
        }
        return games;
    }

    private static SavedGameFile Read(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        try
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (SavedGameFile)serializer.Deserialize(stream);
            }
        }
        catch (System.InvalidOperationException e)
        {
            Debug.LogWarning("Saved game " + path + " could not be read: " + e.Message);
            return null;
        }
    }
}
