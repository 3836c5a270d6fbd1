/*
 * Keeps one background-music player alive across scenes. Awake keeps the first instance as the
 * static Instance and destroys any later copies. Start builds a playlist from downloadable tracks,
 * adds a bundled fallback when needed, and starts loading one track. Each track is read through
 * WWW into an AudioClip and played on the static Source, while short effects play on a second
 * AudioSource. When the current clip ends, Update moves to the next loaded track, and downloads
 * that finish mark their entries as loaded so Next and Prev can select them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip puzzlePieceChildSound;

    [SerializeField]
    private AudioClip puzzlePieceTrack;

    [SerializeField]
    private AudioClip congratulationsTrack;

    /// <summary>
    /// Holds the clip from the most recent completed load. The previous clip is destroyed before
    /// this is replaced, so only one loaded clip is kept at a time.
    /// </summary>
    private AudioClip track;

    private enum PLAYER_DIRECTION { LEFT, RIGHT };
    private PLAYER_DIRECTION direction;

    /// <summary>
    /// Set when Update calls Next and cleared only when a load that plays has finished, so Update
    /// does not call Next on every frame while a clip is still loading.
    /// </summary>
    private bool isCalledNext;
    private Coroutine loadCoroutine;

    #region Variables

    public static MusicPlayer Instance;
    public static bool childMode = false;

    public string PathFolderMusic;

    /// <summary>
    /// Static, so every instance shares it. Awake assigns it only while it is null, on the instance
    /// that is kept.
    /// </summary>
    public static AudioSource Source;
    /// <summary>
    /// Index into _playlist, saved through SettingsManager each time a loaded track starts playing.
    /// </summary>
    public static int CurrentSong;
    private int _countSong;

    [HideInInspector]
    public bool NeedUpdateMusic;

    private bool pausedState;

    private bool needChangeSong;
    private bool initialize;
    private AudioSource soundsPlayer;

    private List<SoundTrackInfo> _playlist;

    private const float SourceVolume = 0.65f;

    #endregion

    #region Default Mono behaviour

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // DestroyImmediate removes the duplicate in the same frame, so its Start never runs
            // and never adds another effects source.
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            if (Source == null)
            {
                InitialiZeSource();
            }
        }
    }

    private void Start()
    {
        // Effects use their own AudioSource at full volume, so PlayOneShot never replaces the
        // music clip on Source.
        soundsPlayer = gameObject.AddComponent<AudioSource>();
        Source.volume = SourceVolume;
        soundsPlayer.volume = 1f;
        direction = PLAYER_DIRECTION.RIGHT;
        _playlist = new List<SoundTrackInfo>();
        NeedUpdateMusic = false;
        // LoadMusic fills _playlist first; PlayDefaultMusic adds the bundled track only when the
        // list is empty or CurrentSong is past its end.
        LoadMusic();
        PlayDefaultMusic();
    }

    #endregion

    public static void PlayCongratulations()
    {
        if (Instance != null)
        {
            if (!Source.mute)
            {
                // Silences music for the length of the congratulations clip. This is skipped when
                // muted, because playTrack plays nothing then either.
                Instance.StartCoroutine(Instance.PauseSourceCorutine());
            }

            Instance.playTrack(Instance.congratulationsTrack);
        }
    }

    private IEnumerator PauseSourceCorutine()
    {
        Source.volume = 0f;
        yield return new WaitForSeconds(congratulationsTrack.length);
        Source.volume = SourceVolume;
    }

    public static void PlayPuzzlePieceTrack()
    {
        if (Instance != null)
        {
            if (!childMode)
            {
                Instance.playTrack(Instance.puzzlePieceTrack);
            }
            else
            {
                Instance.playTrack(Instance.puzzlePieceChildSound);
            }
        }
    }

    private void playTrack(AudioClip clip)
    {
        if (!Source.mute)
        {
            soundsPlayer.PlayOneShot(clip);
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        // Entering the level scene restores the music volume, which ends any silence that
        // PlayCongratulations started.
        if (level == (int)GlobalConst.SceneName.LevelScene)
        {
            if (!Source.mute)
            {
                Source.volume = SourceVolume;
            }
        }
    }

    private void PlayDefaultMusic()
    {
        if (_playlist.Count > 0)
        {
            // CurrentSong is static and may keep an earlier value; an index at or past the end
            // falls through to the bundled track.
            if (CurrentSong < _playlist.Count)
            {
                loadCoroutine = StartCoroutine(_loadLocal(CurrentSong, true));
                return;
            }
        }
        #region default
        // Bundled fallback: a track with id 0, so it sorts first, marked loaded so navigation can
        // select it.
        _countSong = _playlist.Count + 1;
        CurrentSong = 0;
        SoundTrackInfo info = new SoundTrackInfo();
        info.Filename = "1-compressed.mp3";
        info.id = 0;
        info.LocalStoragePath = Path.Combine(Application.streamingAssetsPath, info.Filename);
        info.isTrackLoaded = true;
        AddTrackToPlayer(info);
        loadCoroutine = StartCoroutine(_loadLocal(CurrentSong, true));
        #endregion
    }

    private void Update()
    {
        // Treats the music as having ended on its own only when the app is not paused, Source is
        // not muted or looping, and Play has run at least once.
        if (Source.clip != null && pausedState == false && !Source.isPlaying && initialize && !Source.mute &&
            !Source.loop)
        {
            if (!isCalledNext)
            {
                isCalledNext = true;
                Next();
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        pausedState = pauseStatus;
    }

    public void Play(AudioClip track)
    {
        initialize = true;
        Source.clip = track;
        Source.Play();
    }

    public void Next()
    {
        direction = PLAYER_DIRECTION.RIGHT;
        PlayPreviousOrNextTrack();
    }

    private void PlayPreviousOrNextTrack()
    {
        int nextPosition = getNextPlayerPosition();

        // A target that is not loaded is ignored, so the current track and CurrentSong stay as
        // they are.
        if (_playlist[nextPosition].isTrackLoaded)
        {
            CurrentSong = nextPosition;
            // Stops a pending load so an older one cannot swap the clip afterwards; the volume
            // restore after the congratulations sound keeps running.
            if (loadCoroutine != null) StopCoroutine(loadCoroutine);
            loadCoroutine = StartCoroutine(_loadLocal(CurrentSong, true));
        }
    }

    /// <summary>
    /// Wraps around: RIGHT past the end returns the first loaded track, LEFT past 0 the last
    /// loaded one. E.g. loaded [yes,no,yes], CurrentSong 0, RIGHT gives 2.
    /// </summary>
    private int getNextPlayerPosition()
    {
        if (direction == PLAYER_DIRECTION.RIGHT)
        {
            for (int i = CurrentSong + 1; i < _playlist.Count; i++)
            {
                if (_playlist[i].isTrackLoaded)
                {
                    return i;
                }
            }
            // When no loaded track follows CurrentSong, FindIndex returns the first loaded one, or
            // -1 if there is none, which Mathf.Max turns into 0.
            return Mathf.Max(0, _playlist.FindIndex(item => item.isTrackLoaded));
        }
        else
        {
            for (int i = CurrentSong - 1; i >= 0; i--)
            {
                if (_playlist[i].isTrackLoaded)
                {
                    return i;
                }
            }
            return Mathf.Max(0, _playlist.FindLastIndex(item => item.isTrackLoaded));
        }
    }

    public void Prev()
    {
        direction = PLAYER_DIRECTION.LEFT;
        PlayPreviousOrNextTrack();
    }

    public void Mute()
    {
        // The effects source copies the new mute state of Source, so both sources end up muted or
        // unmuted together.
        soundsPlayer.mute = Source.mute = !Source.mute;
    }

    public void Loop()
    {
        Source.loop = !Source.loop;
    }

    private void AddTrackToPlayer(SoundTrackInfo trackInfo)
    {
        // Filename is the key. A repeated entry replaces the old one in place without re-sorting,
        // while a new entry is appended and the list is sorted again by id.
        var tracksExist = _playlist.Exists(item => item.Filename == trackInfo.Filename);
        if (tracksExist)
        {
            int index = _playlist.FindIndex(item => item.Filename == trackInfo.Filename);
            _playlist[index] = trackInfo;
        }
        else
        {
            _playlist.Add(trackInfo);
            SortPlayerList();
        }
    }

    private void SortPlayerList()
    {
        // OrderBy is a stable sort, so entries with equal ids keep the order they were added in,
        // and the sorted copy replaces _playlist.
        _playlist = _playlist.OrderBy(item => item.id).ToList();
    }

    public void InitialiZeSource()
    {
        Source = GetComponent<AudioSource>();
    }

    public void LoadMusic()
    {
        // Requests the keys 1 through the track count; for example, 3 tracks gives "1", "2", "3".
        // A key that is absent is skipped in _load.
        _countSong = DLC.Content.Tracks.Count;
        if (_countSong > 0)
        {
            NeedUpdateMusic = false;
            for (int i = 0; i < _countSong; i++)
            {
                _load(i + 1);
            }
        }
        else
        {
            // With no tracks here, the playlist holds only the bundled track that PlayDefaultMusic
            // adds.
            NeedUpdateMusic = true;
        }
    }

    private long GetLocalFileSize(string path)
    {
        if (File.Exists(path))
        {
            FileInfo info = new FileInfo(path);
            return (info.Length);
        }
        // A missing file counts as size 0, which both starts a download and marks the track as not
        // loaded.
        return 0;
    }

    private IEnumerator _loadLocal(int index, bool needToPlay)
    {
        if (_playlist[index] != null)
        {
            using (WWW www = new WWW(_playlist[index].LocalStoragePath))
            {
                yield return www;
                // The old clip is destroyed only after the new data has arrived, so the playing
                // clip stays valid during the wait.
                if (track != null) DestroyImmediate(track);
                // The arguments ask for a 2D, streamed MPEG clip instead of one decoded fully
                // before playback.
                track = www.GetAudioClip(false, true, AudioType.MPEG);
                if (needToPlay)
                {
                    Play(track);
                    // Clearing this lets Update advance again once this track ends.
                    isCalledNext = false;
                    SettingsManager.SetInt(SettingsManager.CurrentSong, CurrentSong);
                }
                    
            }
        }
    }

    private void _load(int index)
    {
        if (DLC.Content.Tracks.ContainsKey(index.ToString()))
        {
            //get info about need download file 
            DLC.Soundtrack track = DLC.Content.Tracks[index.ToString()];
            //form url path
            string path = DLC.URLManager.GetPathSound(track.TrackUrl, track.FileName);
            //get local path
            string savePath = Path.Combine(Application.persistentDataPath, track.FileName);
            long localFileSize = GetLocalFileSize(savePath);
            // A file smaller than TrackLength is downloaded again. For example, 0 or 3000 out of
            // 5000 starts a download, while 5000 does not.
            if(localFileSize < track.TrackLength)
                Analytics.MonoSingleton<DLC.Downloader.MonoDownloader>.Instance.StartDownload(path, savePath, OnDownloadCompleted);
            SoundTrackInfo info = new SoundTrackInfo();
            info.id = index;
            // OnDownloadCompleted matches this exact string against task.To, so both places must
            // build it the same way.
            info.LocalStoragePath = "file:///" + savePath;
            info.Filename = track.FileName;
            // Any non-zero size counts as loaded, so a partly downloaded file can already be
            // selected before its download completes.
            if (localFileSize > 0)
            {
                info.isTrackLoaded = true;
            }
            else
            {
                info.isTrackLoaded = false;
            }
            AddTrackToPlayer(info);
        }
    }

    private void OnDownloadCompleted(DLC.DownloaderTask task)
    {
        int index = _playlist.FindIndex(item => item.LocalStoragePath == ("file:///" + task.To));
        // Only the flag changes here; no load starts, and the track becomes reachable through Next
        // or Prev.
        _playlist[index].isTrackLoaded = true;
    }
}
