/*
 * Sizes and toggles one of several effect renderers so that they follow the scale of this object's
 * parent. Start records each renderer's base local scale and applies the parent's current scale.
 * Update re-applies that scale whenever the parent's scale changes. ShowButtonEffect is the public
 * entry point: it hides all four shields, then shows the requested one, or fades and toggles the
 * whole object for the resources effect. When all four shield renderers are assigned, that set is
 * used; otherwise the code falls back to the resources circle and flare pair.
 */
using UnityEngine;

public class ButtonEffects : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever ButtonEffects woke last.
    /// </summary>
    public static ButtonEffects instance;
		
	/// <summary>
	/// effect circle gameobject's for scalling
	/// </summary>
	public Renderer green_effect_object;
    public Renderer red_effect_object;
    public Renderer yellow_effect_object;
    public Renderer gray_effect_object;

    /// <summary>
    /// These two renderers are used only when at least one of the four shield renderers is
    /// unassigned.
    /// </summary>
    public Renderer resources_circle;
    public Renderer resources_flire;

    /// <summary>
    /// target,which parent scale's will be using for scalling effect circle
    /// </summary>
    private Transform parent_transform;

    //current parental scale
    private Vector3 parental_scale;
    //current parental position
    private Vector3 parental_position;

    //base position of effect_circle gameobject
    private Vector3 base_position;

    //base scale of effect_circle gameobject
	private Vector3 base_red_effect_scale;
	/// <summary>
	/// These are captured once in Start. Update always multiplies from these values rather than the
	/// current ones, so repeated parent rescaling never compounds.
	/// </summary>
	private Vector3 base_green_effect_scale;
    private Vector3 base_yellow_effect_scale;
    private Vector3 base_gray_effect_scale;
    private Vector3 base_circle_scale;
    private Vector3 base_flire_scale;

	//val, which uses for animating  
	private float start_time;
	private float distance_length;
	private float distance_covered;
	/// <summary>
	/// Records the last visibility passed to ShowButtonEffect, whatever the effect type. IsVisibe
	/// exposes it.
	/// </summary>
	private bool isVisibile = false;
	private bool isMarker3D;

    public enum EffectType
    {
        GreenShield,
        RedShield,
        Resources,
        YellowShield,
        GrayShield
    }

    //----------------------------------------
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // GetComponentInParent checks this GameObject first, so this returns the object's own
        // Transform. The scale that is followed is therefore that of its direct parent.
        parent_transform = GetComponentInParent<Transform>();

        //update scale
        parental_scale = parent_transform.parent.localScale;

		//get scale's for each case, parent initial local scale equals (1,1,1), so we get base local scale for all circles  
		Vector3 targetV3 = new Vector3(1,1,1);


		//if target is marker - get initial scale's for each effect object
		if (red_effect_object != null && green_effect_object != null && yellow_effect_object != null && gray_effect_object != null)
		{
			base_red_effect_scale = red_effect_object.transform.localScale;
			base_green_effect_scale = green_effect_object.transform.localScale;
            base_yellow_effect_scale = yellow_effect_object.transform.localScale;
            base_gray_effect_scale = gray_effect_object.transform.localScale;
			

            //if parental scale != (1,1,1) change local scale for effects by parental scale
			if (parent_transform.parent.localScale != targetV3)
			{
				// Vector3.Scale multiplies component by component. For example, a base of (2,2,2)
				// under a parent scale of (0.5,1,1) becomes (1,2,2).
				red_effect_object.transform.localScale = Vector3.Scale(base_red_effect_scale, 	parent_transform.parent.localScale);
				green_effect_object.transform.localScale = Vector3.Scale(base_green_effect_scale, parent_transform.parent.localScale);
                yellow_effect_object.transform.localScale = Vector3.Scale(base_yellow_effect_scale, parent_transform.parent.localScale);
                gray_effect_object.transform.localScale = Vector3.Scale(base_gray_effect_scale, parent_transform.parent.localScale);	
			}
		}
        else if (resources_circle != null && resources_flire != null)
        {
            base_circle_scale = resources_circle.transform.localScale;
            base_flire_scale = resources_flire.transform.localScale;

            //if parental scale != (1,1,1) change local scale for effects by parental scale
            if (parent_transform.parent.localScale != targetV3)
            {
                // The base scale was captured just above, so scaling the current localScale here
                // gives the same result as scaling the base.
                resources_circle.transform.localScale = Vector3.Scale(resources_circle.transform.localScale, parent_transform.parent.localScale);
                resources_flire.transform.localScale = Vector3.Scale(resources_flire.transform.localScale, parent_transform.parent.localScale);
            }
        }
    }

    /// <summary>
    /// Smooth show/hide effect
    /// </summary>
    /// <param name="visibility"></param>
    private void SmoothShowHideEffect(bool visibility)
    {
        // Only the resources pair is faded. Shield effects are simply switched on and off.
        if (resources_circle != null && resources_flire != null)
        {
            float step = 0.05f;

            if (visibility)
            {
                // sharedMaterial edits the material asset itself, so the tint change reaches every
                // renderer that uses the same material.
                resources_circle.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.0f));
                resources_flire.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.0f));

                float screenTransparency = 0.0f;
                // Alpha is raised by 0.05 per pass until it reaches 0.5. Both renderers get the
                // same colour on each pass, and the whole loop completes within this single call.
                while (screenTransparency < 0.5f)
                {
                    screenTransparency = resources_circle.sharedMaterial.GetColor("_TintColor").a + step;
                    Color newColor = new Color(0.5f, 0.5f, 0.5f, screenTransparency);
                    resources_circle.sharedMaterial.SetColor("_TintColor", newColor);
                    resources_flire.sharedMaterial.SetColor("_TintColor", newColor);
                }
            }
            else
            {
                // The fade-out starts from the circle's current alpha and lowers it in 0.05 steps
                // until it is no longer above zero.
                float screenTransparency = resources_circle.sharedMaterial.GetColor("_TintColor").a;
                while (screenTransparency > 0.0f)
                {
                    screenTransparency = resources_circle.sharedMaterial.GetColor("_TintColor").a - step;
                    Color newColor = new Color(0.5f, 0.5f, 0.5f, screenTransparency);
                    resources_circle.sharedMaterial.SetColor("_TintColor", newColor);
                    resources_flire.sharedMaterial.SetColor("_TintColor", newColor);
                }
            }
        }
    }

    //-------------------------------------------
    void Update() 
	{
		//if parent scale was changed
		if(parent_transform != null)
			if (parent_transform.parent != null)
            {
                // The body runs only on frames where the parent's scale differs from the cached
                // value.
                if (parental_scale != parent_transform.parent.localScale)
			    {
                    // The same precedence as in Start applies: the full shield set first, then the
                    // resources pair.
                    if (red_effect_object != null && green_effect_object != null && yellow_effect_object != null && gray_effect_object != null)
                    {
                        red_effect_object.transform.localScale = Vector3.Scale(base_red_effect_scale, parent_transform.parent.localScale);
                        green_effect_object.transform.localScale = Vector3.Scale(base_green_effect_scale, parent_transform.parent.localScale);
                        yellow_effect_object.transform.localScale = Vector3.Scale(base_yellow_effect_scale, parent_transform.parent.localScale);
                        gray_effect_object.transform.localScale = Vector3.Scale(base_gray_effect_scale, parent_transform.parent.localScale);
                    }
                    else if (resources_circle != null && resources_flire != null)
                    {
                        resources_circle.transform.localScale = Vector3.Scale(base_circle_scale, parent_transform.parent.localScale);
                        resources_flire.transform.localScale = Vector3.Scale(base_flire_scale, parent_transform.parent.localScale);
                    }

				    // Caching the new scale stops this block from running again until the next
				    // change.
				    parental_scale = parent_transform.parent.localScale;
			    }
            }
    }

    /// <summary>
    /// show - hide effect
    /// </summary>
    /// <param name="effect_type"></param>
    public void ShowButtonEffect(EffectType effect_type, bool visibility = true) 
    {
        // Clearing all four shields first means that at most one shield is left active after the
        // switch below.
        SetYellowEffect(false);
        SetGreenEffect(false);
        SetRedEffect(false);
        SetGrayEffect(false);

		switch (effect_type) 
        {
            case EffectType.GreenShield:
                SetGreenEffect(visibility);
                break;
            case EffectType.RedShield:
                SetRedEffect(visibility);
                break;
            case EffectType.YellowShield:
                SetYellowEffect(visibility);
                break;
            case EffectType.GrayShield:
                SetGrayEffect(visibility);
                break;
            case EffectType.Resources:
                SmoothShowHideEffect(visibility);
                // Deactivating this GameObject also stops Update, so no rescaling happens while
                // the resources effect is hidden.
                gameObject.SetActive(visibility);
                break;
		}

		isVisibile = visibility;
    }

    private void SetYellowEffect(bool isActive)
    {
        if (yellow_effect_object != null)
            yellow_effect_object.gameObject.SetActive(isActive);
    }

    private void SetGreenEffect(bool isActive)
    {
        if (green_effect_object != null)
            green_effect_object.gameObject.SetActive(isActive);
    }

    private void SetRedEffect(bool isActive)
    {
        if (red_effect_object != null)
            red_effect_object.gameObject.SetActive(isActive);
    }

    private void SetGrayEffect(bool isActive)
    {
        if (gray_effect_object != null)
            gray_effect_object.gameObject.SetActive(isActive);
    }

	public bool IsVisibe
	{
		get { return isVisibile; }
    }
}
