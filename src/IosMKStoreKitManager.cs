/*
 * Destroys its own game object on Awake, so it never persists.
 */
using UnityEngine;

public class IosMKStoreKitManager : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
