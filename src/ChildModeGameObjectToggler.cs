/*
 * Declares an empty MonoBehaviour that adds no behaviour where it is attached.
 */
using UnityEngine;

public class ChildModeGameObjectToggler : MonoBehaviour{}
