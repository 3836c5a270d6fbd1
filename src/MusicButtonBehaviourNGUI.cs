/*
 * NGUI version of the music controls. Start registers the mute and loop handlers on the UIToggles,
 * loads the saved settings into MusicPlayer's source and then sets the toggles. Each change calls
 * MusicPlayer and saves mute, loop and song to SettingsManager; a mute change also refreshes
 * ButtonPlayer. Awake shows or hides ButtonPlayer from the saved mute setting before Start runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MusicButtonBehaviourNGUI : MonoBehaviour
{
    public MenuMusicPlayerNGUI menuMusic;
    private bool initialized;
    public GameObject ButtonPlayer;

    private void Awake()
    {
        _replacePictureSound();
    }
    private void Start()
    {
        StateButtonLoop.onChange.Add(new EventDelegate(ChangeStateLoop));
        StateButtonMute.onChange.Add(new EventDelegate(ChangeStateMute));
        // This handler has no initialized check, so it runs on every mute change, including any
        // raised while the starting value is set below.
        StateButtonMute.onChange.Add(new EventDelegate(menuMusic.CloseWindowNotMute));
        GetState();
        StateButtonMute.value = !MusicPlayer.Source.mute;
        StateButtonLoop.value = !MusicPlayer.Source.loop;
        // Set only after the toggles hold their starting values, so the mute and loop handlers
        // ignore change events raised during that setup.
        initialized = true;
    }
    public void StateChanged()
    {
        if (initialized)
        {
        }
    }
    public void ChangeStateMute()
    {
        if (initialized)
        {
            MusicPlayer.Instance.Mute();
            SaveState();
            // Reads the setting that was just saved, so it must come after SaveState.
            _replacePictureSound();
        }
    }
    public void ChangeStateLoop()
    {
        if (initialized)
        {
            MusicPlayer.Instance.Loop();
            SaveState();
        }
    }
    public void SetPrevSong()
    {
        MusicPlayer.Instance.Prev();
        SaveState();

    }
    public void SetNextSong()
    {
        MusicPlayer.Instance.Next();
        SaveState();
    }
    private void GetState()
    {
        MusicPlayer.Source.mute = SettingsManager.GetBoolean(SettingsManager.isMusicMuted, false);
        MusicPlayer.Source.loop = SettingsManager.GetBoolean(SettingsManager.isMusicLoop, false);
        // Missing settings default to not muted and not looping.
        MusicPlayer.CurrentSong = SettingsManager.GetInt(SettingsManager.CurrentSong);
    }
    private void SaveState()
    {
        SettingsManager.SetBoolean(SettingsManager.isMusicMuted, MusicPlayer.Source.mute);
        SettingsManager.SetBoolean(SettingsManager.isMusicLoop, MusicPlayer.Source.loop);
        SettingsManager.SetInt(SettingsManager.CurrentSong, MusicPlayer.CurrentSong);
    }

    public UIToggle StateButtonMute;
    public UIToggle StateButtonLoop;


    /// <summary>
    /// ButtonPlayer is active while the saved mute flag is true and hidden otherwise. It reads
    /// SettingsManager, not the audio source.
    /// </summary>
    private void _replacePictureSound()
    {
        if (SettingsManager.GetBoolean(SettingsManager.isMusicMuted, false))
        {
            ButtonPlayer.SetActive(true);
        }
        else
        {
            ButtonPlayer.SetActive(false);
        }
    }
}
