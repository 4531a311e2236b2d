using UnityEngine;

/// <summary>
/// Shakes the camera when shakeNow is set.
/// </summary>
public class CameraShake : MonoBehaviour {

	public bool shakeNow;
}
