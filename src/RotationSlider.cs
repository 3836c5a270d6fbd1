/*
 * Two-state slider that switches puzzle piece rotation: a value of 1 means rotation is on, and any
 * other value means off. Each change swaps the thumb sprite, sets PieceRotation.IsRotationEnabled
 * and saves it through GameState. Unless the change came from SetValue, it also runs the listener
 * given to AddChangeListener.
 */
using System;
using UnityEngine;

public class RotationSlider : MonoBehaviour
{


    private UISlider slider;
    private UISprite spriteThumb;
    private bool lastSettedValue;
    private Action buttonsAction;
    private bool isInit;
    private void Init()
    {
        Awake();
        isInit = true;
    }

    private void Awake()
    {
        // Lookups are skipped once isInit is set, so setup done through Init is not repeated.
        if (!isInit)
        {
            slider = GetComponent<UISlider>();
            spriteThumb = slider.thumb.GetComponent<UISprite>();
        }
    }

    // Use this for initialization
    private void Start()
    {
        slider.onChange.Add(new EventDelegate(ReplacePicture));
    }

    public void AddChangeListener(Action action)
    {
        buttonsAction = action;
    }

    public void SetValue(bool isEnabled)
    {
        
        // settedValue marks the next onChange as coming from code. Example: with the slider at 0,
        // SetValue(true) sets the flag, so ReplacePicture updates the sprite and rotation but
        // skips buttonsAction. A user drag to 1 leaves the flag false, and the listener runs.
        if (isEnabled != IsSliderOn)
        {
            settedValue = true;
        }
        else
        {
            settedValue = false;
        }
        if (isEnabled)
        {
            slider.value = 1;
            lastSettedValue = true;
        }
        else
        {
            slider.value = 0;
            lastSettedValue = false;
        }
        
    }

    /// <summary>
    /// True while the slider still matches the value last passed to SetValue.
    /// </summary>
    public bool IsEqualWithSaved
    {
        get { return lastSettedValue == IsSliderOn; }
    }

    private bool settedValue = false;

    private void ReplacePicture()
    {
        if (IsSliderOn)
        {
            spriteThumb.spriteName = "btn_rotation_active";
            PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = true;
        }
        else
        {
            spriteThumb.spriteName = "btn_puzzle_active";
            PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = false;
        }

        if (!settedValue)
        {
            if (buttonsAction != null)
            {
                buttonsAction();
            }
        }
        // Cleared after every change, so only one change counts as coming from code.
        settedValue = false;
        GameState.SetRotation(PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled);
    }

    public bool IsSliderOn
    {
        // Exact comparison: any value other than 1, such as 0.6, counts as off.
        get { return slider.value == 1; }
    }

    void OnDestroy()
    {
        // Drops the handlers so the slider keeps no references to this component.
        slider.onDragFinished = null;
        slider.onChange.Clear();
    }
}
