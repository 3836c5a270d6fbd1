/*
 * Empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using DLC;

public class IosBannerUpdater : MonoBehaviour 
{
}
