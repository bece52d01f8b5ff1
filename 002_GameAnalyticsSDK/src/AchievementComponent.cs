/*
 * Shows one achievement as an icon with three stars, or an empty placeholder in its place.
 * SetContent stores the entity and the hide flag, then UpdateContent switches the placeholder,
 * icon and star objects from that stored state. Create instantiates the prefab under a parent and
 * runs UpdateContent once, so a new component matches whatever state the prefab carries.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementComponent : BaseComponent
{
    public RectTransform rtransform;
    public GameObject emptyAchievementObject;
    public ImageLoader imgLoader_main;

    public GameObject[] stars_on;
    public GameObject[] stars_off;
    public ImageLoader[] stars_off_images;

    public AchievementEntity achievement;
    public bool hide_if_not_received;
    public bool show_only_received_award_stars;
    
    public static AchievementComponent Create(RectTransform _parent)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/Components/AchievementComponent")) as GameObject;
        go.GetComponent<RectTransform>().SetParent(_parent, false);

        AchievementComponent comp = go.GetComponent<AchievementComponent>();
        comp.UpdateContent();

        return (comp);
    }

    public void SetOffstarsBackColor(Color color)
    {
        for (int i = 0; i < stars_off_images.Length; i++)
        {
            stars_off_images[i].SetImageColor(color);
        }
    }

    public void SetContent(AchievementEntity _achieve, bool _hide_if_not_received = true)
    {
        achievement = _achieve;
        hide_if_not_received = _hide_if_not_received;

        UpdateContent();
    }

    public void UpdateContent()
    {
        // Without the placeholder reference the method returns at once and leaves the icon and
        // stars as they are.
        if (emptyAchievementObject==null)
        {
            return;
        }
        // A null achievement always shows the placeholder; an unfulfilled one does so only while
        // hide_if_not_received is set.
        if (achievement != null && (achievement.fulfillment > 0 || !hide_if_not_received))
        {
            emptyAchievementObject.gameObject.SetActive(false);
            imgLoader_main.gameObject.SetActive(true);

            imgLoader_main.imageName = achievement.shape.aid;
            imgLoader_main.ShowImage(null);


            // Example: fulfillment 2 turns stars 0 and 1 on and star 2 off. With
            // show_only_received_award_stars set, received_awards is counted instead, so 0
            // received awards leaves all three off.
            int stars_count = show_only_received_award_stars ? achievement.received_awards : achievement.fulfillment;

            for (int i = 0; i < 3; i++)
            {
                stars_on[i].gameObject.SetActive(stars_count > i);
                stars_off[i].gameObject.SetActive(stars_count <= i);
            }
        }
        else
        {
            emptyAchievementObject.gameObject.SetActive(true);
            imgLoader_main.gameObject.SetActive(false);
        }
    }
}
