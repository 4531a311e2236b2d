using UnityEngine;

/// <summary>
/// Shakes the camera when shakeNow is set: for a short time it jumps around its resting place,
/// then it goes back there and shakeNow is cleared.
/// </summary>
public class CameraShake : MonoBehaviour {

	public bool shakeNow;
	private float duration = 0.3f;
	private float amount = 10f;

	private Vector3 restPosition;
	private float shakeTime;

	void Update () {
		if (!shakeNow) {
			return;
		}
		if (shakeTime == 0) {
			restPosition = transform.localPosition;
		}
		shakeTime += Time.deltaTime;
		if (shakeTime < duration) {
			transform.localPosition = restPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
		} else {
			transform.localPosition = restPosition;
			shakeTime = 0;
			shakeNow = false;
		}
	}
}
