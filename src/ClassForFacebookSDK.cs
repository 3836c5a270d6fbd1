/*
 * Component with an empty Awake and no other members, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ClassForFacebookSDK : MonoBehaviour {

	void Awake () {
    }
}
