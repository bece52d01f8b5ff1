/*
 * Shows the player's artifacts as a three-column scrolling grid whose elements are created one at
 * a time. Init sets up the scroll component and registers ElementAsyncLoad as its async_load_act.
 * Each call of ElementAsyncLoad handles the artifact at loaded_id and advances the index; once the
 * index reaches the artifact count, the layer is marked loaded and the callback is cleared. OnShow
 * treats that cleared callback as the loaded flag. OnResize recomputes the row height from the
 * content width, then resizes the existing elements.
 */
using UnityEngine;
using System;
public class ArtefactsLayer : BaseLayer
{
    public static ScrollComponent scroll_component; 
    /// <summary>
    /// Index of the next artifact ElementAsyncLoad will add; Init resets it to 0.
    /// </summary>
    private static int loaded_id = 0;    
    private static ArtefactsLayer instance = null;

    protected override void Init()
    {
        instance = this;
        scroll_component = LoadComponent<ScrollComponent>();
        scroll_component.Init(3);
        scroll_component.row_height = 247;
        scroll_component.columns_span = 20;
        scroll_component.rows_span = 20;

        scroll_component.SetModeAuto(false);

        scroll_component.SetIndent(new Vector4(140, 140, 0, 0) );
        // Replaces the 247 set above with a height derived from the current content width.
        SetScrollerElementHeight();
        scroll_component.async_load_act = () => { ElementAsyncLoad(); };

        loaded_id = 0;
    }

    protected override void OnShow()
    {       
        is_loaded = (scroll_component.async_load_act==null);

        UpdateArtefactsState();

        OnResize();
        GoogleAnalytics.SetScreen("artefacts_screen");
    }

    protected override void OnResize()
    {
        if (BaseLayer.IsDisplayed(instance) && scroll_component!= null)
        {
            SetScrollerElementHeight();
            // resize elements in size and position
            for (int i = 0; i < scroll_component.elements.Count; ++i)
            {
                ArtefactsScrollElement element = scroll_component.elements[i] as ArtefactsScrollElement;
                element.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
            }
            scroll_component.UpdatecontentSize();
        }
    }
      

    //
    //  Elements loader
    //             
    //
    void ElementAsyncLoad()
    {
        if (PlayerData.preferences.artifacts.Count > loaded_id)
        {
            ArtefactsScrollElement element = ArtefactsScrollElement.Create();
			element.SetArtefactData (PlayerData.preferences.artifacts[loaded_id]);
            element.is_unify_size = true;
            scroll_component.AddElement(element);
            if(BaseLayer.IsDisplayed<ArtefactsLayer>())
            {
                BaseMenu current_menu = BaseMenu.current_menu;
                if (current_menu != null && current_menu.loading_pool != null)
                    current_menu.loading_pool.AddImageLoadersFrom(element.gameObject);
            }
        }
        // Advanced even when there is nothing to add, so an empty artifact list finishes loading
        // on the first call.
        loaded_id++;
        if (loaded_id >= PlayerData.preferences.artifacts.Count)
        {
            MakeLayerLoaded();
            scroll_component.async_load_act = null;
        }
    }

    // call it fter change artefacts
    public static void UpdateArtefactsState(int skin_id = -1)
    {
        
        return;

      
    }

    void SetScrollerElementHeight ()
    {
        float hw = 1;
        float available_area_width = scroll_component.contentRect.rect.width - scroll_component.columns_span * 2;   
        float width_in_cells   = 3; 
        // Example: a content width of 1000 and columns_span 20 give (1000 - 40) / 3 = 320, and
        // with hw at 1 each row is 320 high, so the cells are square.
        float column_link      = available_area_width / width_in_cells;
        float row_height       = column_link  * hw;
        scroll_component.row_height    = row_height;
    }
}
