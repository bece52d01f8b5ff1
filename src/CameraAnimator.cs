using UnityEngine;

/// <summary>
/// Turns the battle camera toward the fighter who strikes, and back behind the local player when
/// the round is over. IsCameraRotating holds while a turn runs.
/// </summary>
public class CameraAnimator
{
	/// <summary>
	/// The camera's turn about the arena's middle, in degrees, when looking at each fighter.
	/// </summary>
	private static readonly float[] playerAngles = new float[2] { -15f, 15f };
	private const float returnTime = 0.5f;

	private static TimerUnit rotationTimer;

	public static bool IsCameraRotating()
	{
		return rotationTimer != null;
	}

	/// <summary>
	/// Turns toward the fighter over the time given; 0 turns at once.
	/// </summary>
	public static void RotateTo(int playerIndex, float time)
	{
		Rotate(playerAngles[playerIndex], time, null);
	}

	/// <summary>
	/// Turns back over returnTime; CharacterAnimation.isNeedReturnCamera holds until then.
	/// </summary>
	public static void ReturnCamera()
	{
		CharacterAnimation.isNeedReturnCamera = true;
		Rotate(0f, returnTime, delegate {
			CharacterAnimation.isNeedReturnCamera = false;
		});
	}

	private static void Rotate(float targetAngle, float time, System.Action onFinish)
	{
		Timer.Stop(ref rotationTimer);
		Camera camera = Camera.main;
		if (camera == null || time <= 0f)
		{
			if (camera != null)
			{
				SetAngle(camera, targetAngle);
			}
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}

		float startAngle = camera.transform.localEulerAngles.y;
		if (startAngle > 180f)
		{
			startAngle -= 360f;
		}
		rotationTimer = Timer.Add(time, delegate (float animationTime) {
			if (camera != null)
			{
				SetAngle(camera, Mathf.SmoothStep(startAngle, targetAngle, animationTime));
			}
		}, delegate {
			rotationTimer = null;
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	private static void SetAngle(Camera camera, float angle)
	{
		Vector3 angles = camera.transform.localEulerAngles;
		camera.transform.localEulerAngles = new Vector3(angles.x, angle, angles.z);
	}
}
