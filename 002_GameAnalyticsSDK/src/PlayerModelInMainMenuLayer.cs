/*
 * Displays the local player's 3D model in the main menu, loads any asset bundles it still needs
 * one at a time, and lets the user turn it by dragging. InstantiatePlayerModel compares the
 * request with the model already built and just reactivates that model when they match. Otherwise
 * it hides the old model, queues the missing bundles, stores the request in the loading fields and
 * starts AsyncBundleDownloader. That method calls itself after each bundle and then builds the
 * model through InstantiatePlayerModelReal. Both paths end in MakeLayerLoaded, while OnShow clears
 * is_loaded first and OnFinishHiding cancels a pending load.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerModelInMainMenuLayer : BaseLayer 
{
	/// <summary>
	/// Parent the built model is attached to; it must be set before InstantiatePlayerModelReal
	/// runs.
	/// </summary>
	[HideInInspector] public RectTransform modelPositionTransform;

	/// <summary>
	/// Bundles still to load; the head is the one being waited for, and AsyncBundleDownloader is
	/// registered as its callback, which the cancel paths release.
	/// </summary>
	public List<string> bundlesForLoad = new List<string>();

	public static PlayerModelInMainMenuLayer instance;

	public ModelLoader playerModel;

	//	using when async model loading started, but another model load query happens
	public SkinManager loadingSkin;
	public int loadingWeapon;
	public int loadingShield;
	public bool loadingShadow;
	public bool loadingForceRecreate;

    /// <summary>
    /// Parameters of the model currently built, compared with each new request to decide whether a
    /// rebuild is needed.
    /// </summary>
    public SkinManager lastUsedSkin;
    public int lastUsedWeapon;
    public int lastUsedShield;

	bool isAsyncLoadInProgress = false;
	TimerUnit loadingTimer;

    /// <summary>
    /// Holds the pointer x position from the previous drag frame, not an angle.
    /// </summary>
    float modelRotationAgle = 0;
	public bool touched = false;
	Quaternion defaultRotation;
	Quaternion currentRotation;
	float rotationTime;

    public static void SetArmorColor(int colorId)
    {
        // Acts only when the instance exists, PlayerModelLayer is displayed and a model is built;
        // armor colour also reapplies skins, unlike weapon and shield colour.
        if (instance != null && BaseLayer.IsDisplayed<PlayerModelLayer>() && instance.playerModel != null)
        {
            instance.playerModel.SetArmorColor(colorId);
            instance.playerModel.ApplySkins();
        }
    }

    public static void SetWeaponColor(int colorId)
    {
        if (instance != null && BaseLayer.IsDisplayed<PlayerModelLayer>() && instance.playerModel != null)
        {
            instance.playerModel.SetWeaponColor(colorId);
        }
    }

    public static void SetShieldColor(int colorId)
    {
        if (instance != null && BaseLayer.IsDisplayed<PlayerModelLayer>() && instance.playerModel != null)
        {
            instance.playerModel.SetShieldColor(colorId);
        }
    }

    public static void StartShowingModel()
    {
        // Depends on Awake having set instance; the model is built without shadow and without
        // forcing a rebuild.
        instance.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, false, false);
    }

    public void InstantiatePlayerModel(SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false)
    {
	    //	check if old model and new one is the same
	    if (
		    lastUsedSkin != null &&
		    !forceRecreate &&
		    modelSkins.armorSkin.modelType == lastUsedSkin.armorSkin.modelType &&
		    modelSkins.armorSkin.skinNumber == lastUsedSkin.armorSkin.skinNumber &&
		    modelSkins.armorSkin.modelPart == lastUsedSkin.armorSkin.modelPart &&
		    modelSkins.helmetSkin.skinNumber == lastUsedSkin.helmetSkin.skinNumber &&
		    modelSkins.helmetSkin.modelPart == lastUsedSkin.helmetSkin.modelPart &&
		    modelSkins.weaponSkin.skinNumber == lastUsedSkin.weaponSkin.skinNumber &&
		    modelSkins.weaponSkin.modelPart == lastUsedSkin.weaponSkin.modelPart &&
		    modelSkins.shieldSkin.skinNumber == lastUsedSkin.shieldSkin.skinNumber &&
		    modelSkins.shieldSkin.modelPart == lastUsedSkin.shieldSkin.modelPart &&
		    modelSkins.helmetSkin.isSkin == lastUsedSkin.helmetSkin.isSkin &&
		    modelSkins.helmetSkin.catalogIndex == lastUsedSkin.helmetSkin.catalogIndex &&
		    weaponLevel == lastUsedWeapon &&
		    shieldLevel == lastUsedShield
	    )
	    {
		    // Same model as requested: if it is hidden, any pending load is cancelled so it cannot
		    // rebuild the model, and the existing model is shown again.
		    if (!playerModel.modelObject.activeSelf)
		    {
                if (isAsyncLoadInProgress)
                {
                    Timer.Stop(ref loadingTimer);
                    if (bundlesForLoad.Count > 0)
                        BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
                }
			    playerModel.modelObject.SetActive(true);
			    OnResize();
		    }
			//	don't forget to make the layer loaded!
			MakeLayerLoaded();
		    return;
	    }

	    isAsyncLoadInProgress = true;

		//	old player model will be destroyed after load of the new one - so let's just deactivate it
	    if (playerModel != null && playerModel.modelObject != null)
		    playerModel.modelObject.SetActive(false);


	    //	load all bundles in async mode
		Timer.Stop(ref loadingTimer);
		// Releases the previous load's callback so an earlier request cannot finish after this
		// one.
		if (bundlesForLoad.Count > 0)
			BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
	    bundlesForLoad.Clear();

		// Only bundles not yet loaded are queued; if none are missing, the downloader call below
		// builds the model at once.
		if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.armorSkin.GetBundleName()))
		    bundlesForLoad.Add( modelSkins.armorSkin.GetBundleName() );
		if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.helmetSkin.GetBundleName()))
		    bundlesForLoad.Add( modelSkins.helmetSkin.GetBundleName() );
		if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.weaponSkin.GetBundleName()))
		    bundlesForLoad.Add( modelSkins.weaponSkin.GetBundleName() );
		if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.shieldSkin.GetBundleName()))
		    bundlesForLoad.Add( modelSkins.shieldSkin.GetBundleName() );

		//	save parameters for load
		loadingSkin = modelSkins;
		loadingWeapon = weaponLevel;
		loadingShield = shieldLevel;
		loadingShadow = withShadow;
		loadingForceRecreate = forceRecreate;

		AsyncBundleDownloader();
        //	end of model load function
	}

	public void AsyncBundleDownloader()
	{
		// The head has finished loading, so it is dropped. For example, with [armor, helmet]
		// queued: the first call requests armor, the armor callback drops it and requests helmet,
		// and the helmet callback finds the queue empty and builds the model.
		if (bundlesForLoad.Count > 0 && BundleManager.IsBundleAlreadyLoaded(bundlesForLoad[0]))
			bundlesForLoad.RemoveAt(0);

		if (bundlesForLoad.Count > 0)
		{	loadingTimer = Timer.Add(0, delegate ()
			{	BundleManager.GetAssetBundleAsync(bundlesForLoad[0], AsyncBundleDownloader);
			});
		}
		else
		{
			//	done!
			isAsyncLoadInProgress = false;

			// Builds from the stored loading parameters, which hold the latest request.
			InstantiatePlayerModelReal(loadingSkin, loadingWeapon, loadingShield, loadingShadow, loadingForceRecreate);

			//	don't forget to make the layer loaded!
			MakeLayerLoaded();
	}	}

	public void InstantiatePlayerModelReal(SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false)
    {
	    //	destroy the old one
	    if (playerModel != null)
	    {
		    //	model can has weapon and shield child objects - they are already destroyed with the model, but bundles ...
		    lastUsedSkin.weaponSkin.UnFreezeBundle();
		    // These unfreeze the weapon and shield bundles frozen when the previous model was
		    // built, matching the FreezeBundle calls below; they rely on lastUsedSkin having been
		    // set by that build.
		    lastUsedSkin.shieldSkin.UnFreezeBundle();
		    Destroy(playerModel.modelObject);
	    }


	    //	save last used skins and weapon/shield durabilities
	    lastUsedSkin = new SkinManager(modelSkins);
	    lastUsedWeapon = weaponLevel;
	    lastUsedShield = shieldLevel;


        //	create and load the new model
        playerModel = ModelLoader.InstantiateModelInMainMenu(modelSkins.armorSkin, modelSkins.helmetSkin);
        playerModel.modelObject.transform.localEulerAngles = new Vector3(0, 150, 0);                                      //turn the model left 30 grad
        playerModel.SetWeaponSkin(modelSkins.weaponSkin);
        playerModel.SetShieldSkin(modelSkins.shieldSkin);
        // Durability level divided by 3 with integer division picks the equipment stage, so level
        // 7 gives stage 2.
        playerModel.EquipWeapon(weaponLevel / 3, "Interface");
        playerModel.EquipShield(shieldLevel / 3, "Interface");
        playerModel.ApplySkins();
        // Keeps the weapon and shield bundles frozen while this model uses them; they are unfrozen
        // when the model is replaced.
        modelSkins.weaponSkin.FreezeBundle();
	    modelSkins.shieldSkin.FreezeBundle();

        playerModel.trailComponent.Use = false;			//	deactivate trail effect
        playerModel.trailComponent.Emit = false;

        SpriteCreator.MakeInterfaceLayer(playerModel.gameObject, "Interface");

        // A RectTransform is added so the model can be placed under modelPositionTransform in UI
        // coordinates; OnResize overrides the y value set here.
        RectTransform modelRect = playerModel.gameObject.AddComponent<RectTransform>();
		modelRect.SetParent(modelPositionTransform, false);
		modelRect.anchoredPosition3D = new Vector3(0, -480, 500);
		playerModel.transform.localScale = Vector3.one * 750;
        // Captured after the 150-degree turn, so Update eases the model back to this pose after a
        // drag.
        defaultRotation = playerModel.transform.localRotation;
        OnResize();
    }


	void Awake()
	{
		instance = this;
	}
	
	protected override void OnShow()
    {
        // The layer reports not loaded until one of the model paths calls MakeLayerLoaded.
        is_loaded = false;
        InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, false, false);
    }

    protected override void OnFinishHiding()
	{
		// Cancels an unfinished load: stops the timer, releases the head bundle's callback and
		// clears the pending skins.
		if (isAsyncLoadInProgress)
		{
			Timer.Stop(ref loadingTimer);
			if (bundlesForLoad.Count > 0)
				BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
			isAsyncLoadInProgress = false;
			loadingSkin = null;
		}

		if (playerModel != null && playerModel.modelObject != null)	//	"if" after CheckSkinParts fail in 1.5.5
			playerModel.modelObject.SetActive(false);
    }


    #region MouseInput

    public void OnStartDrag()
    {
        modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
        touched = true;
    }

    public void OnEndDrag()
    {
        touched = false;
    }

    #endregion

    void Update()
	{
        if (playerModel != null)
        {
            if (touched)
            {
                Vector3 vec = playerModel.transform.localEulerAngles;
                // Turns by the drag distance times screen width / 1000 times 0.75; on a
                // 2000-pixel-wide screen, a 10-pixel move turns the model 15 degrees.
                playerModel.transform.localEulerAngles = new Vector3(vec.x, vec.y - (MouseInput.clickInfo[0].curentMousePositionX - modelRotationAgle) * (Screen.width/1000f) * 0.75f, vec.z);
                modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
                // Restarts the easing clock so the return to the default pose begins fresh when
                // the drag ends.
                rotationTime = 0;
                currentRotation = playerModel.transform.rotation;
            }
            else
            {
                if (playerModel.transform.localRotation != defaultRotation)
                {
                    rotationTime += Time.deltaTime;
                    // The Lerp factor is the number of seconds since the drag ended, so the model
                    // is back at the default pose after 1 s, since Lerp clamps the factor at 1.
                    playerModel.transform.localRotation = Quaternion.Lerp(currentRotation, defaultRotation, rotationTime);
                }
            }
        }
    }

	protected override void OnResize()
	{
        if (playerModel != null)
        {
	        float aspect = (float)Screen.width / (float)Screen.height;
	        // The factor is 0 at a 16:9 aspect (1.77) and 1 at 4:3 (1.33), and Mathf.Lerp clamps
	        // it; an aspect of 1.55 gives 0.5, which puts the model at y = -501.5.
	        float lerp = (1.77f - aspect) / (1.77f - 1.33f);
	        float position = Mathf.Lerp(-523f, -480f, lerp);

            (playerModel.transform as RectTransform).anchoredPosition = new Vector2(0, position);
        }
	}
}
