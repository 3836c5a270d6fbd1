/*
 * Connects Unity UI toggles and song buttons to MusicPlayer and keeps its mute, loop and
 * current-song state in SettingsManager. Start copies the saved values into the player's audio
 * source and then sets the toggles. Each later change calls MusicPlayer and saves the whole state
 * again. Each toggle shows the inverse of its flag, so an on mute toggle means sound plays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MusicButtonBehaviour : MonoBehaviour
{
    private bool initialized;
    private void Start()
    {
        GetState();
        StateButtonMute.isOn = !MusicPlayer.Source.mute;
        StateButtonLoop.isOn = !MusicPlayer.Source.loop;
        // Set last, so ChangeStateMute and ChangeStateLoop do nothing until the saved state and
        // the toggles are in place.
        initialized = true;
        MenuMusicPlayer.Instance.ChangeMusicButtonSprites();
    }

    public void ChangeStateMute()
    {
        if (initialized)
        {
            MusicPlayer.Instance.Mute();
            MenuMusicPlayer.Instance.ChangeMusicButtonSprites();
            SaveState();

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
    /// <summary>
    /// Song changes are not gated by initialized and are saved at once.
    /// </summary>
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

    public Toggle StateButtonMute;
    public Toggle StateButtonLoop;
}
