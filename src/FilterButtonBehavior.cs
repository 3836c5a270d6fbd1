/*
 * Toggles a package filter for the button's configured mode and shows the pressed-state object
 * while the filter is on.
 */
using DLC;
using UnityEngine;
using UnityEngine.UI;

public class FilterButtonBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject ButtonPressed;

    [SerializeField]
    private PackageStateChanger.FILTERS_STATE FilterMode = PackageStateChanger.FILTERS_STATE.FAVORITE;

    private bool needShowPackage = false;

    public bool NeedShowPackage { get { return needShowPackage; } }

    public void ChangeSprite(string message)
    {
        needShowPackage = !needShowPackage;

        ButtonPressed.SetActive(needShowPackage);
    }

    public void OnFilterButtonPressed()
    {
        // The state is flipped first so the new value is passed on, and ChangeSprite goes along as
        // a callback that can flip it back.
        ChangeSprite(string.Empty);
        PackageStateChanger.ChangePackagesState(FilterMode, needShowPackage, ChangeSprite);
    }

    private void OnDestroy()
    {
        // Clears the shared filter dictionary when this button is destroyed.
        PackageStateChanger.ClearFiltersDictionary();
    }
}
