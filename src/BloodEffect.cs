using UnityEngine;

/// <summary>
/// Numbers that float off a fighter: damage taken or health healed.
/// </summary>
public class BloodEffect : MonoBehaviour
{
	private const float showTime = 1f;
	private const float riseDistance = 1f;

	/// <summary>
	/// A label with the text at a world position, character size characterSize, that rises (or
	/// sinks) while it fades, then goes.
	/// </summary>
	public static void AddShowDigitAnimation(string text, float characterSize, Vector3 position, Color color, bool isRising)
	{
		GameObject digitObject = new GameObject("DigitAnimation");
		digitObject.transform.position = position;
		TextMesh textMesh = digitObject.AddComponent<TextMesh>();
		textMesh.text = text;
		textMesh.characterSize = characterSize;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.color = color;

		Vector3 endPosition = position + new Vector3(0f, isRising ? riseDistance : -riseDistance, 0f);
		Timer.Add(showTime, delegate (float animationTime) {
			if (digitObject != null)
			{
				digitObject.transform.position = Vector3.Lerp(position, endPosition, animationTime);
				textMesh.color = new Color(color.r, color.g, color.b, 1f - animationTime);
			}
		}, delegate {
			Object.Destroy(digitObject);
		});
	}
}
