/*
 * Cycles a map icon through the map points that share one icon type on a timer. After tm0_wait
 * seconds it shrinks and fades out, switches to the next matching point, then grows and fades back
 * in over tm0_swap seconds. SetNextPoint calls swap_action when one is set. Otherwise it searches
 * MapCatalog.points after the current index, wrapping around, and applies the found point's color
 * and avatar. With is_separate_by_sublevel, only points of the current sublevel match, and the
 * sublevel advances each time the search wraps.
 */
using UnityEngine;

public class MappointSwap : MonoBehaviour
{
    public float tm0_wait = 2.0f;
	private const float tm0_swap = 0.8f;
	public ImageLoader image_colored_back;
	public AvatarComponent avatar;
	public System.Action swap_action;
	public MapCatalog.IconType icon_type = MapCatalog.IconType.Default;
    public float animation_delay = 0.5f;


	public float tm_anim = 0.0f;
	public float base_scale = 1.0f;
	
	private RectTransform rtransform;
	private CanvasRenderer[] renderers;
	private int point_id = -1;


	private bool is_switched = false;
	public bool is_separate_by_sublevel = false;
	private int sublevel = 0;
	private int sublevel_mx = 3;

	private void Awake()
	{
		rtransform = gameObject.GetComponent<RectTransform>();
		renderers = gameObject.GetComponentsInChildren<CanvasRenderer>(true);
		SetNextPoint();
	}

	private void Update()
	{
		tm_anim += Time.deltaTime;
		if(tm_anim > tm0_wait)
		{
			// k runs from 0 to 1 across the swap. With animation_delay 0.5, the scale falls from 1
			// to 0 over the first half and rises back to 1 over the second, so k 0.25 gives scale
			// 0.5. Once k passes 1, it is clamped and the timer rewinds by one full cycle, which
			// keeps the leftover time.
			float k = (tm_anim - tm0_wait) / tm0_swap;
			float scale = 1.0f;

			if(k > 1.0f)
			{
				k = 1.0f;
				tm_anim -= tm0_wait + tm0_swap;
			}

            if (animation_delay == 0.0f)
            {
                // With no delay there is no fade, and the point switches when k reaches 1.
                if (k == 1.0f)
                    SetNextPoint();
            }
            else
            {
                if (k <= animation_delay)
                {
                    is_switched = false;
                    scale = (animation_delay - k) * 2.0f; if (scale < 0.0f) scale = 0.0f;
                }
                else
                {
                    scale = (k - animation_delay) * 2.0f;

                    if (!is_switched)
                    {
                        is_switched = true;
                        SetNextPoint();
                    }
                }
                
                rtransform.localScale = Vector3.one * base_scale * scale;
                if (renderers != null)
                {
                    for (int i = 0; i < renderers.Length; ++i)
                        renderers[i].SetAlpha(scale);
                }
            }
		}
	}

	private void SetNextPoint()
	{
		if(swap_action != null)
		{
			swap_action();
			return;
		}

		var catalog = MapCatalog.points;
		MapCatalog.MapPoint point = null;
		int total_cnt = catalog.Length;

		bool isSubLevelSwitched = false;

		for(int j = 0; j < total_cnt; ++j)
		{
			// Starting from point_id -1, the search begins at index 0. i dropping below point_id
			// marks the wrap past the end, which advances the sublevel once per search through 0,
			// 1, 2.
			int i = (point_id + j + 1) % total_cnt;

			if (i < point_id && !isSubLevelSwitched)
			{
				isSubLevelSwitched = true;
				sublevel = (sublevel + 1) % sublevel_mx;
			}

			if(catalog[i].icon == icon_type)
			{
                if (!is_separate_by_sublevel || catalog[i].sublevel == sublevel)
                {
                    point = catalog[i];
                    point_id = i;
                    break;
                }
			}
		}

		// When no point matches, the display keeps its previous point.
		if(point != null)
		{
			if(image_colored_back != null)
				image_colored_back.SetImageColor(point.iconColor);
			
			if(avatar != null)
			{
				avatar.titleId = point.level;
				avatar.avatarData = new AvatarData(AvatarData.Type.Gold, point.level, point.sublevel);
				avatar.isNeedUseMonsterShields = true;
				avatar.isLeftSide = false;
				avatar.UpdateImages();
			}

		}
	}
}
