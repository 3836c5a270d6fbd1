/*
 * Drives a difficulty button. SetParametrs labels it from GameState.NameDifficulty, and SetMode
 * (only while its toggle is on) or StartGame writes its Mode into GameState.Mode. OnPress recolors
 * the child label while it is held.
 */
using UnityEngine;

public class ButtonDifficultyBehavior : MonoBehaviour
{
    private UILabel Text;
    public int Mode;
    public UIToggle toggle;

    [SerializeField]
    private UIWidget btnDiffPressed;

    private void Awake()
    {
        Text = GetComponentInChildren<UILabel>();
        btnDiffPressed.depth = 5;
    }

    public void SetMode()
    {
        // Only a toggled-on button writes its mode, so the other buttons leave GameState.Mode
        // unchanged.
        if (toggle.value)
        {
            GameState.Mode = Mode;
        }
    }

    public void StartGame()
    {
        GameState.Mode = Mode;
        UIManager.Instance.StartGame(false, false);
    }

    public void SetParametrs(int mode)
    {
        Mode = mode;
        // Mode indexes NameDifficulty directly, so it must be a valid index.
        Text.text = GameState.NameDifficulty[Mode];
    }

    void OnPress(bool isPressed)
    {
        if (Text != null)
        {
            if (isPressed)
            {
                Text.color = new Color(252/255f,240/255f,229/255f);
                Text.effectStyle = UILabel.Effect.None;
            }
            else
            {
                Text.color = new Color(1f, 1f, 1f);
                Text.effectStyle = UILabel.Effect.Shadow;
            }
        }
    }
}
