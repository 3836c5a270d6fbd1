using UnityEngine;

public class ServiceLocator : MonoBehaviour {

    /// <summary>
    /// This is a shared instance of the servicelocator.
    /// </summary>
    public static ServiceLocator sharedInstance;

    /// <summary>
    /// This is the game's main MAIN (!) camera, aka the one that gets sent the OnUpdatePosition message. This is mind-bogglingly important, we use this everywhere.
    /// Please keep this reference current -- usually this'll be attached to an object that gets created when the app boots up and not get steamrolled and recreated.
    /// A lot of the UI controls for the drag/drop stuff treat this as a singleton via the static class, so its really important that this always points
    /// to whatever main camera you're using so the coordinates all work out.
    /// </summary>
    [HideInInspector]
    public Camera mainCamera;

    /// <summary>
    /// The last instance to wake overwrites sharedInstance. mainCamera is null if this GameObject
    /// has no Camera component.
    /// </summary>
    void Awake()
    {
        sharedInstance = this;
        mainCamera = GetComponent<Camera>();
    }
}
