using UnityEngine;

/// <summary>
/// Three points in a row that light up in turn while an operation waits for the server, on the old
/// sprite interface. Each point glows for a second, the next starting half a second later.
/// </summary>
public class WaitingPoints : MonoBehaviour
{
	private const int pointsCount = 3;
	private const float pointsSpan = 0.3f;
	private const float glowTime = 1f;
	private const float glowDelay = 0.5f;

	private TextMesh[] points = new TextMesh[0];
	private float tm = 0f;

	/// <summary>
	/// The points, white or in the brown of the texts on paper, at height pointsY under the
	/// object.
	/// </summary>
	public static GameObject CreateWaitingPoints(string objectName, bool isWhite, float pointsY)
	{
		GameObject pointsObject = new GameObject(objectName);
		WaitingPoints waitingPoints = pointsObject.AddComponent<WaitingPoints>();
		waitingPoints.points = new TextMesh[pointsCount];
		for (int i = 0; i < pointsCount; i++)
		{
			GameObject point = SpriteCreator.createTextLabel("Point" + i, ".", 0.3f, TextAnchor.MiddleCenter, TextAlignment.Center, isWhite ? Color.white : MainMenu.GetBrownColor());
			ZeroLevelMenu.SetParentAndPosition(pointsObject, point, new Vector3((i - (pointsCount - 1) / 2f) * pointsSpan, pointsY, 0f));
			waitingPoints.points[i] = point.GetComponent<TextMesh>();
		}
		waitingPoints.ShowGlow();
		return pointsObject;
	}

	private void Update()
	{
		tm = (tm + Time.deltaTime) % (pointsCount * glowDelay);
		ShowGlow();
	}

	private void ShowGlow()
	{
		for (int i = 0; i < points.Length; i++)
		{
			// A point's glow may run past the end of the cycle into the next one.
			float sinceStart = tm - i * glowDelay;
			if (sinceStart < 0f)
			{
				sinceStart += pointsCount * glowDelay;
			}
			float glow = sinceStart < glowTime ? 1f - Mathf.Abs(sinceStart / glowTime * 2f - 1f) : 0f;
			Color color = points[i].color;
			color.a = glow;
			points[i].color = color;
		}
	}
}
