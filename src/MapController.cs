using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map: the points of MapCatalog laid on a wheel that turns about its x axis, seen by
/// mapCamera. A point's y is its place around the wheel (15 degrees a unit, so the radius keeps
/// the map's distances), x runs along the axis and z lifts it off the surface. The player turns
/// the wheel by dragging, unless a guide locks it, and taps a marker to open its point. The
/// points the player has seen unlocked are kept in the preferences (map_points), so newly opened
/// ones can be shown popping up.
/// </summary>
public class MapController : MonoBehaviour
{
	private const float degreesPerUnit = 15f;
	private static readonly float wheelRadius = 180f / (degreesPerUnit * Mathf.PI);
	/// <summary>
	/// The wheel turns over the map's extent, MapCatalog's y from 0 to 1.
	/// </summary>
	private const float minPosition = -1.2f;
	private const float maxPosition = 3.6f;
	/// <summary>
	/// Map units passed by a drag over the screen's height.
	/// </summary>
	private const float unitsPerScreen = 2.5f;
	/// <summary>
	/// The camera's tilt at angle 1.
	/// </summary>
	private const float maxTilt = 90f;
	private const string markerNamePrefix = "MapPoint_";

	public static MapController instance;

	/// <summary>
	/// The camera's tilt toward the wheel, from 0 (facing it) to 1 (looking down on it).
	/// </summary>
	public static float angle = 0f;
	/// <summary>
	/// The map y that faces the camera.
	/// </summary>
	public static float position = 0f;
	public static bool isWheelControlLocked = false;

	public Camera mapCamera;
	public Transform wheelTransform;
	/// <summary>
	/// A child of the wheel; the markers are made beside it.
	/// </summary>
	public GameObject markersAnchor;
	public GameObject dragArea;
	public Color markersLightColor = Color.white;
	public Vector3 markersLightDirection = new Vector3(0f, -1f, 1f);

	private Dictionary<string, MapMarker> markers = new Dictionary<string, MapMarker>();
	private TimerUnit rotateTimer;
	private float positionOnPress;
	private bool isDragging = false;
	private bool isDragged = false;

	/// <summary>
	/// The map point's place in the wheel's space.
	/// </summary>
	public static Vector3 PlanarPointToWheelPoint(Vector3 point)
	{
		float pointAngle = point.y * degreesPerUnit * Mathf.Deg2Rad;
		float radius = wheelRadius + point.z;
		return new Vector3(point.x, radius * Mathf.Sin(pointAngle), -radius * Mathf.Cos(pointAngle));
	}

	/// <summary>
	/// Turns the camera to newAngle and the wheel to newPosition (clamped to the map) in one
	/// smooth move, then runs onFinish. Without a map it only sets them.
	/// </summary>
	public static void RotateMap(float newAngle, float newPosition, ResultAction onFinish = null)
	{
		newPosition = Mathf.Clamp(newPosition, minPosition, maxPosition);
		if (instance == null)
		{
			angle = newAngle;
			position = newPosition;
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}
		Timer.Stop(ref instance.rotateTimer);
		float startAngle = angle;
		float startPosition = position;
		// Longer turns take longer: 0.4 s plus 0.3 s a unit.
		float time = 0.4f + 0.3f * Mathf.Abs(newPosition - startPosition);
		instance.rotateTimer = Timer.Add(time, delegate (float animationTime)
		{
			angle = Mathf.SmoothStep(startAngle, newAngle, animationTime);
			position = Mathf.SmoothStep(startPosition, newPosition, animationTime);
			if (instance != null)
			{
				instance.ApplyRotation();
			}
		}, delegate
		{
			if (instance != null)
			{
				instance.rotateTimer = null;
			}
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	/// <summary>
	/// The marker of the point, or null without one.
	/// </summary>
	public static GameObject GetMarkerObject(string pointId)
	{
		if (instance == null || !instance.markers.ContainsKey(pointId))
		{
			return null;
		}
		return instance.markers[pointId].gameObject;
	}

	/// <summary>
	/// Shows the point as opened: in colour, with its button effect, and seen by the player.
	/// </summary>
	public static void SetMarkerUnlockedAnimation(string pointId)
	{
		if (instance == null || !instance.markers.ContainsKey(pointId))
		{
			return;
		}
		MapMarker marker = instance.markers[pointId];
		marker.IsLocked = false;
		marker.ShowMarkerButtonEffect();
		List<string> seenPoints = GamePreferences.gamePreferences.map_points;
		if (!seenPoints.Contains(pointId))
		{
			seenPoints.Add(pointId);
			GamePreferences.SavePreferences();
		}
	}

	/// <summary>
	/// Brings the markers up to date and pops up each point that opened since the player last saw
	/// the map.
	/// </summary>
	public static void AnimatePointChanges()
	{
		if (instance == null)
		{
			return;
		}
		instance.UpdateVisibleObjects();
		foreach (KeyValuePair<string, MapMarker> pair in new List<KeyValuePair<string, MapMarker>>(instance.markers))
		{
			MapMarker marker = pair.Value;
			if (!marker.gameObject.activeSelf || marker.IsLocked || GamePreferences.gamePreferences.map_points.Contains(pair.Key))
			{
				continue;
			}
			SetMarkerUnlockedAnimation(pair.Key);
			Vector3 scale = marker.transform.localScale;
			marker.transform.localScale = Vector3.zero;
			Timer.Add(0.5f, delegate (float animationTime)
			{
				// Overshoots to about 1.24 and settles at 1.
				if (marker != null)
				{
					marker.transform.localScale = scale * (Mathf.Sin(0.7f * animationTime * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI));
				}
			});
		}
	}

	/// <summary>
	/// The custom light of the map on a 3D marker's models.
	/// </summary>
	public static void SetCutomLightForMarker(MapMarker marker)
	{
		if (instance == null)
		{
			return;
		}
		for (int i = 0; i < marker._3d_marker_renderers.Count; i++)
		{
			MeshRenderer markerRenderer = marker._3d_marker_renderers[i];
			if (markerRenderer != null)
			{
				markerRenderer.material.SetColor("_LightColor", instance.markersLightColor);
				markerRenderer.material.SetVector("_LightDirection", instance.markersLightDirection);
			}
		}
	}

	/// <summary>
	/// Grows a resource marker from nothing.
	/// </summary>
	public static void RevealResourceIcon(MapMarker marker)
	{
		Timer.Add(0.3f, delegate (float animationTime)
		{
			if (marker != null)
			{
				marker.transform.localScale = Vector3.one * Mathf.SmoothStep(0f, 1f, animationTime);
			}
		});
	}

	/// <summary>
	/// Shrinks a resource marker to nothing.
	/// </summary>
	public static void HideResourceIcon(MapMarker marker)
	{
		Vector3 scale = marker.transform.localScale;
		Timer.Add(0.3f, delegate (float animationTime)
		{
			if (marker != null)
			{
				marker.transform.localScale = scale * Mathf.SmoothStep(1f, 0f, animationTime);
			}
		});
	}

	/// <summary>
	/// The sprites of the titles atlas that the map's markers draw: the title shields and hats of
	/// every lord, the monster shields, and the shapes of the button effects; each with its alpha.
	/// </summary>
	public static string[] GetMapIconsArray()
	{
		List<string> names = new List<string>();
		for (int titleId = 1; titleId <= MapCatalog.currentLordsCount + 1; titleId++)
		{
			AddWithAlpha(names, AvatarComponent.GetShieldSpriteName(titleId, false));
			AddWithAlpha(names, AvatarComponent.GetShieldBackgroundSpriteName(titleId, false));
			AddWithAlpha(names, "hat_" + (titleId - 1));
		}
		for (int level = 0; level <= MapCatalog.currentLordsCount; level++)
		{
			AddWithAlpha(names, AvatarComponent.GetShieldSpriteName(level, true));
			AddWithAlpha(names, AvatarComponent.GetShieldBackgroundSpriteName(level, true));
		}
		names.Add("gold_shape_alpha8");
		names.Add("crystal_shape_alpha8");
		names.Add("flare_shape_alpha8");
		return names.ToArray();
	}

	private static void AddWithAlpha(List<string> names, string spriteName)
	{
		names.Add(spriteName);
		names.Add(spriteName + "_alpha8");
	}

	/// <summary>
	/// Shows the points the player may see, greyed while he cannot start them. A point shown by a
	/// guide appears once that guide has run (its state 2 or more); a point past its max title
	/// disappears.
	/// </summary>
	public void UpdateVisibleObjects()
	{
		foreach (MapMarker marker in markers.Values)
		{
			MapCatalog.MapPoint point = marker.linkToMapPoint;
			bool isVisible = (!point.isNeedShowByGuide || PlayerData.preferences.guides[point.showGuide] >= 2)
				&& (point.maxTitle == -1 || PlayerData.preferences.level <= point.maxTitle);
			marker.gameObject.SetActive(isVisible);
			if (isVisible)
			{
				marker.IsLocked = point.titleNeeded > PlayerData.preferences.level || !point.PlayerSatisfiesTheConditions();
			}
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		MapMarker.PreloadTemplates();
		for (int i = 0; i < MapCatalog.points.Length; i++)
		{
			MapCatalog.MapPoint point = MapCatalog.points[i];
			MapMarker marker = MapMarker.Create(markersAnchor, point, OnMarkerClick);
			// The templates' prefabs hold the pointer handler that hands a tap to the click.
			if (marker.GetComponent<MouseInput>() == null)
			{
				marker.gameObject.AddComponent<MouseInput>();
			}
			markers[point.id] = marker;
		}
		// The drag area spans the wheel's front face.
		MouseInput.MakeButton(dragArea, wheelRadius * 4f, wheelRadius * 2f, OnWheelDrag);
		UpdateVisibleObjects();
		ApplyRotation();
		// Objects loaded into the map lose their baked light: the saved lightmap data puts it back,
		// in the quality that the device's memory allows.
		MapLightmapSaver.LoadLigtmapData(gameObject, BundleManager.isLowRamDevice ? MapLightmapSaver.LightmapQuality.Low : MapLightmapSaver.LightmapQuality.High);
	}

	void OnEnable()
	{
		if (markers.Count > 0)
		{
			UpdateVisibleObjects();
		}
	}

	void OnDestroy()
	{
		Timer.Stop(ref rotateTimer);
		if (instance == this)
		{
			instance = null;
			MapMarker.ReleaseTemplates();
		}
	}

	void Update()
	{
		if (isDragging)
		{
			float delta = MouseInput.clickInfo[0].deltaClickMousePositionY / Screen.height * unitsPerScreen;
			// A drag of a few pixels is still a tap.
			if (Mathf.Abs(MouseInput.clickInfo[0].deltaClickMousePositionY) > 10f)
			{
				isDragged = true;
			}
			position = Mathf.Clamp(positionOnPress - delta, minPosition, maxPosition);
			ApplyRotation();
		}
	}

	private void ApplyRotation()
	{
		wheelTransform.localRotation = Quaternion.AngleAxis(-degreesPerUnit * position, Vector3.right);
		mapCamera.transform.localRotation = Quaternion.AngleAxis(angle * maxTilt, Vector3.right);
	}

	private void OnWheelDrag(GameObject clickedObject, MouseInput.MouseState mouseState)
	{
		if (mouseState == MouseInput.MouseState.ButtonDown && !isWheelControlLocked)
		{
			Timer.Stop(ref rotateTimer);
			positionOnPress = position;
			isDragging = true;
			isDragged = false;
		}
		else if (mouseState == MouseInput.MouseState.ButtonUp || mouseState == MouseInput.MouseState.None)
		{
			isDragging = false;
		}
	}

	/// <summary>
	/// A tap on a marker opens its point; the guides that lock the wheel give their own buttons.
	/// </summary>
	private void OnMarkerClick(GameObject clickedObject, MouseInput.MouseState mouseState)
	{
		if (mouseState != MouseInput.MouseState.ButtonUp || isWheelControlLocked || isDragged)
		{
			return;
		}
		MapInfo.ProcessInterface(clickedObject.name.Substring(markerNamePrefix.Length));
	}
}
