using UnityEngine;

/// <summary>
/// Keeps its object turned to controlCamera, as a billboard: the object takes the camera's
/// rotation after the camera has moved in the frame.
/// </summary>
public class LookOnCamera : MonoBehaviour
{
	public Camera controlCamera;

	private void LateUpdate()
	{
		if (controlCamera != null)
		{
			transform.rotation = controlCamera.transform.rotation;
		}
	}
}
