using UnityEngine;
using System.Collections.Generic;

public class MetaMenu : MonoBehaviour 
{
    private static MetaMenu _instance;
    
    public static RectTransform canvasRect;

    public static float aspect_ratio_k = 1f;
    // Propertie to get access to the instance from outside
    public static MetaMenu instance
    {
        get
        {
            if (_instance == null)
            {
                // The leading slash restricts the search to a root-level object named MetaMenu. If
                // none exists, one is created, and the component is added when that object lacks
                // it.
                GameObject meta_go = GameObject.Find("/MetaMenu");
                if (meta_go == null) {
                    meta_go = new GameObject("MetaMenu"); 
                }
                _instance = meta_go.GetComponent<MetaMenu>();
                if (_instance == null) {
                    _instance = meta_go.AddComponent<MetaMenu>();
                }
            }
            
            return _instance;
        }
    }
    
    void Awake()
    {
		// On awake set _instance to this object if no instance exists yet
        if (_instance == null) {
            _instance = this;

            //удаляем детей если они есть - так как они нам не нужны в build для адекватного старта без прелоадера
            List<GameObject> l_go = new List<GameObject>();
            foreach(Transform trans in this.transform)
            {
                l_go.Add(trans.gameObject);
            }
            // Children are collected first because destroying them while iterating the transform
            // would change the list being walked.
            for (int i = 0; i < l_go.Count; i++)
            {
                DestroyImmediate(l_go[i]);
            }
        }

        // This reads from _instance, so a second MetaMenu's Awake still leaves canvasRect on the
        // first instance.
        canvasRect = _instance.GetComponent<RectTransform>();

        RecalcAspectRatioK();
    }

    public void RecalcAspectRatioK()
    {
        float wide_ratio = 4f / 3f;
        float max_ratio = 16f / 9f;

        float width = Screen.width;
		float height = Screen.height;
		float ratio = width / height;

        // k is 0 at 4:3 and 1 at 16:9, clamped outside that range. For 1920x1080 the ratio is
        // 1.78, k is 1 and aspect_ratio_k is 1.25. For 1024x768 it is 1.0, and a 3:2 screen gives
        // k 0.375 and 1.094.
        float k = Mathf.Clamp01((ratio - wide_ratio) / (max_ratio - wide_ratio));

        aspect_ratio_k = 1f + 0.25f * (k);
    }
}
