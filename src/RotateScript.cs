using UnityEngine;

/// <summary>
/// Turns its object about its own z axis, rotateSpeedZ degrees a second.
/// </summary>
public class RotateScript : MonoBehaviour
{
	public float rotateSpeedZ = 0f;

	private void Update()
	{
		transform.Rotate(new Vector3(0f, 0f, rotateSpeedZ * Time.deltaTime));
	}
}
