/*
 * Describes one character item (armor or helmet, weapon, shield, skill, or a whole-model skin) by
 * model type, body part, skin number and color index, and derives everything else from those four
 * fields. Factory methods map catalog ids to these fields and preset the cached catalog index. The
 * getters then derive item type, item id and catalog index, and use them to look up catalog data
 * and the player's saved ownership, upgrade and equip state. Path, bundle and material methods
 * turn the fields into asset locations, and several first clamp the fields against the color
 * tables, so reading them can change the object.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

/// <summary>
/// Данные о снаряжениии: имеют запись о типе модели, типе используемой части, номере скина и цвета.
/// Имеются механизмы формирования путей на нужный префаб и материал.
/// Механизмы проверки целостности данных.
/// </summary>
public class EquipmentData
{
    /// <summary>
    /// The values of costType.
    /// </summary>
    public static class CostType
    {
        /// <summary>
        /// isCanBePurchased compares costType against the literal values 0 and 1, and costType
        /// yields 1 for equipment being upgraded and 0 otherwise, so these two numbers must stay in
        /// step with that logic.
        /// </summary>
        public const int Gold = 0;
        public const int Crystals = 1;
    }

    /// <summary>
    /// Делегат функции обратного вызова
    /// </summary>
    public delegate void OnFinishLoadMaterial(Material loadedMaterial);

    //tags:[field data]
    /// <summary>
    /// Тип модели (Мужик,Баба)
    /// </summary>
    public ModelType modelType;

    /// <summary>
    /// Части тела (Броня,Шлем)
    /// </summary>
    public ModelPart modelPart;

    /// <summary>
    /// Номер использумого скина
    /// </summary>
    public int skinNumber;

    /// <summary>
    /// Номер используемого цвета
    /// </summary>
    public int skinColor;
    //\[field data]

    /// <summary>
    /// Конструктор по-умолчанию
    /// </summary>
    public EquipmentData()
    {
        // The default is a male armor part with the first skin and first color; _catalogIndex
        // stays -1, so catalogIndex will search or fall back on first access.
        modelType = ModelType.Man;
        modelPart = ModelPart.Armor;
        skinNumber = 0;
        skinColor = 0;
    }

    /// <summary>
    /// Конструктор по значениям
    /// </summary>
    /// <param name="newModelType">Новый тип модели</param>
    /// <param name="newSkinNumber">Новый номер скина</param>
    /// <param name="newModelPart">Новый тип используемой части тела</param>
    /// <param name="newSkinColor">Новый индекс цвета</param>
    public EquipmentData(ModelType newModelType, int newSkinNumber, ModelPart newModelPart, int newSkinColor = 0)
    {
        // Fields are stored as given with no range check; out-of-range skin or color values are
        // only clamped later by CheckAndFixIntegrity, when a path or color is requested.
        modelType = newModelType;
        skinNumber = newSkinNumber;
        modelPart = newModelPart;
        skinColor = newSkinColor;
    }

    /// <summary>
    /// Создат данные по идентификатору брони
    /// </summary>
    /// <param name="armor_id">Идентификатор брони</param>
    /// <param name="gender">Пол модели (0 - по настройкам игрока)</param>
    public static EquipmentData DataForArmor(int armor_id, int gender = 0)
    {
        EquipmentData data = null;
        // A negative category index means the armor id is unknown, and the method then returns
        // null, so callers must check the result.
        int armor_cat_id = ArmorCatalog.GetCatByArmorId(armor_id);

        if (armor_cat_id > -1)
        {
            // A gender of 0 is resolved from the player's saved preference: isMale equal to 1
            // gives 1, and any other value gives -1.
            if (gender == 0)
                gender = PlayerData.preferences.isMale == 1 ? 1 : -1;

            // Only gender 1 yields a male model; every other value, such as -1 or 2, yields a
            // female one.
            ModelType model = gender == 1 ? ModelType.Man : ModelType.Woman;
            // Armor is represented by its helmet: the skin comes from the catalog entry's
            // helmetSkin and the part is Helmet. The catalog index is set directly, so the
            // catalogIndex getter's helmet search does not run.
            data = new EquipmentData(model, ArmorCatalog.catalog[armor_cat_id].helmetSkin, ModelPart.Helmet);
            data._catalogIndex = armor_cat_id;
        }

        return data;
    }

    /// <summary>
    /// Создат данные по номеру оружия
    /// </summary>
    /// <param name="sword_id">Номер оружия</param>
    public static EquipmentData DataForSword(int sword_id)
    {
        EquipmentData data = null;

        int weapon_cat_id = WeaponCatalog.GetCatByWeaponId(sword_id);

        if (weapon_cat_id > -1)
        {
            // Weapons are always built on the male model; the result is null when the weapon id
            // maps to no category, and the catalog index is preset as for armor.
            data = new EquipmentData(ModelType.Man, WeaponCatalog.catalog[weapon_cat_id].skin, ModelPart.Weapon);
            data._catalogIndex = weapon_cat_id;
        }

        return data;
    }

    /// <summary>
    /// Создат данные по номеру щита
    /// </summary>
    /// <param name="shield_id">Номер щита</param>
    public static EquipmentData DataForShield(int shield_id)
    {
        EquipmentData data = null;
        int shield_cat_id = ShieldCatalog.GetCatByShieldId(shield_id);
        if (shield_cat_id > -1)
        {
            // Shields follow the same rule as weapons: male model, skin taken from the catalog
            // entry, and null when the shield id is unknown.
            data = new EquipmentData(ModelType.Man, ShieldCatalog.catalog[shield_cat_id].skin, ModelPart.Shield);
            data._catalogIndex = shield_cat_id;
        }
        return data;
    }

    /// <summary>
    /// Создат данные по индексу скина
    /// </summary>
    /// <param name="skin_id">Индекс скина</param>
    public static EquipmentData DataForSkin(int skin_id)
    {
        // The skin entry's skin field is cast straight to ModelType, so the model type itself
        // identifies the skin while skinNumber is 0 and the part is Helmet. skin_id is used as an
        // array index with no check and must lie within SkinCatalog.catalog.
        EquipmentData data = new EquipmentData((ModelType)SkinCatalog.catalog[skin_id].skin, 0, ModelPart.Helmet);
        data._catalogIndex = skin_id;

        return data;
    }

    /// <summary>
    /// Создает данные по идексу умения
    /// </summary>
    /// <param name="skill_id">индекс умения</param>
    /// <returns></returns>
    public static EquipmentData DataForSkill(int skill_id)
    {
        // The skill id serves as both skin number and catalog index; the catalogIndex getter would
        // also fall back to skinNumber for the Skill part.
        EquipmentData data = new EquipmentData(ModelType.Man, skill_id, ModelPart.Skill);
        data._catalogIndex = skill_id;
        return data;
    }

    /// <summary>
    /// Получение пути к префабу с учетом текущих данных
    /// </summary>
    /// <returns>Путь к префабу</returns>
    public string GetPrefabPath()
    {
        // Clamping runs first so the path is built from values that exist in the color tables;
        // this call can rewrite modelType, skinNumber and skinColor on this object.
        CheckAndFixIntegrity();

        // Returns a folder, not a file: for a male helmet with skin 2 it yields
        // "Assets/Resources_assets/Characters/Man/Helmet/Skin_2/Prefabs/".
        string file_path = "Assets/Resources_assets/Characters/" + modelType.ToString() + "/" + modelPart.ToString() +
                           "/Skin_" + skinNumber.ToString() + "/Prefabs/";

        return file_path;
    }

    /// <summary>
    /// Получение пути к материалу
    /// </summary>
    /// <returns>Путь к материалу</returns>
    public string GetMaterialPath()
    {
        // iOS always gets the high-resolution material; other platforms get it unless
        // BaseFunctions reports a low-RAM device. The choice is stored in currentResolution and
        // becomes the file name below.
        if (Application.platform == RuntimePlatform.IPhonePlayer || !BaseFunctions.IsLowRAMDevice())
            currentResolution = Resolutions.HighResolution;
        else
            currentResolution = Resolutions.LowResolution;

        CheckAndFixIntegrity();

        // With Man, Helmet, skin 2 and color 1 on a high-RAM device, this traces to
        // "Assets/Resources_assets/Characters/Man/Helmet/Skin_2/Materials/Color_1/HighResolution.mat".
        string file_path = "Assets/Resources_assets/Characters/" + modelType.ToString() + "/" + modelPart.ToString() +
                           "/Skin_" + skinNumber.ToString() + "/Materials/" +
                           "Color_" + skinColor.ToString() + "/" + currentResolution.ToString() + ".mat";

        return file_path;
    }

    /// <summary>
    /// Получение имени пакета с учетом текущих данных
    /// </summary>
    /// <returns>Имя пакета</returns>
    public string GetBundleName()
    {
        // The name uses the same three fields as the asset paths but is built without clamping, so
        // it reflects the fields as they stand: Man, Helmet, skin 2 gives
        // "Characters_Man_Helmet_Skin_2". OnBundleLoaded, AsyncLoadFromBundle and ReleaseMaterial
        // repeat this format inline, so a change here must be made there too.
        string bundle_name = "Characters_" + modelType.ToString() + "_" + modelPart.ToString() + "_Skin_" + skinNumber.ToString();

        return bundle_name;
    }

    /// <summary>
    /// Получение материала синхронно
    /// </summary>
    /// <returns>Материал для загруженного бандла</returns>
    public Material GetMaterial()
    {
        // The bundle name is evaluated before GetMaterialPath runs its clamp. The result of
        // GetAssetBundle is used directly, so it must return a loaded bundle for this name.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform ==RuntimePlatform.WindowsEditor)
            return BundleManager.GetAssetBundle(GetBundleName()).LoadAsset(GetMaterialPath()) as Material;
        else
            return BundleManager.GetAssetBundle(GetBundleName()).LoadAsset(GetMaterialPath()) as Material;
    }

    /// <summary>
    /// Блокирует выгрузку соответствующего банла из памяти
    /// </summary>
    public void FreezeBundle()
    {
        // Freezing is keyed by the current, unclamped bundle name, so it targets whatever bundle
        // the fields name at the moment of the call.
        BundleManager.FreezeAssetBundle(GetBundleName());
    }

    /// <summary>
    /// Разблокирует выгрузку соответствующего банла из памяти
    /// </summary>
    public void UnFreezeBundle()
    {
        // Pairs with FreezeBundle; since the name comes from the current fields, changing the skin
        // between the two calls would unfreeze a different bundle.
        BundleManager.UnFreezeAssetBundle(GetBundleName());
    }

    /// <summary>
    /// Получение материала асинхронно
    /// </summary>
    /// <param name="onBundleLoad"></param>
    public void GetMaterialAsync(OnFinishLoadMaterial onBundleLoad)
    {
        // Only one callback is kept per object: a second call before completion replaces the
        // first, and both loads then report to the newer callback.
        loadDelegate = onBundleLoad;
        // BundleManager calls OnBundleLoaded once the bundle is ready; ReleaseMaterial later
        // passes the same method to BundleManager.ReleaseEvent to drop that subscription.
        BundleManager.GetAssetBundleAsync(GetBundleName(), OnBundleLoaded);
    }

    public void OnBundleLoaded()
    {
        string bundle_name = "Characters_" + modelType.ToString() + "_" + modelPart.ToString() + "_Skin_" + skinNumber.ToString();
        // EquipmentData is not a MonoBehaviour, so the coroutine is hosted on UIBase.instance.
        // That instance must exist, and Unity stops the coroutine if its host object is
        // deactivated or destroyed.
        UIBase.instance.StartCoroutine(AsyncLoadFromBundle());
    }

    IEnumerator AsyncLoadFromBundle()
    {
        string bundle_name = "Characters_" + modelType.ToString() + "_" + modelPart.ToString() + "_Skin_" + skinNumber.ToString();
        // GetMaterialPath picks the resolution and clamps the fields here, after the bundle name
        // above was already built from the unclamped values.
        AssetBundleRequest materialRequest = BundleManager.GetAssetBundle(bundle_name).LoadAssetAsync(GetMaterialPath(),
                                    typeof(Material));

        // Suspends the coroutine until Unity finishes the asynchronous asset load.
        yield return materialRequest;

        // The null check lets ReleaseMaterial cancel delivery: if it runs while the load is
        // pending, the material still loads but no callback is invoked.
        if (loadDelegate != null)
            loadDelegate.Invoke(materialRequest.asset as Material);
    }

    /// <summary>
    /// Освобождает ссылки на колбек функции
    /// </summary>
    public void ReleaseMaterial()
    {
        // Clearing the delegate first stops an in-flight coroutine from reporting. The bundle name
        // passed to ReleaseEvent matches the one GetMaterialAsync subscribed with only while the
        // fields are unchanged.
        loadDelegate = null;
        BundleManager.ReleaseEvent("Characters_" + modelType.ToString() + "_" + modelPart.ToString() + "_Skin_" + skinNumber.ToString(), OnBundleLoaded);
    }

    /// <summary>
    /// Текущее разрешение материала
    /// </summary>
    [System.NonSerialized]
    Resolutions currentResolution;

    /// <summary>
    /// делегат по завершению загрузки материал
    /// </summary>
    [System.NonSerialized]
    OnFinishLoadMaterial loadDelegate;

    /// <summary>
    /// Возвращает локализованное имя соответствующей части данных
    /// </summary>
    public string GetLocalizedName()
    {
        // Man and Woman models are equipment or skills; any other model type is a whole skin and
        // is named through SkinCatalog by catalog index.
        if (modelType == ModelType.Man || modelType == ModelType.Woman)
        {
            // Armor and helmet share one localization entry, with skinNumber passed as the second
            // argument. Weapon and shield do the same with their own entries, while skills are
            // named by catalog index.
            if (modelPart == ModelPart.Helmet || modelPart == ModelPart.Armor)
                return Localizations.GetString(LocalizationEnum.ArmorSkin0, skinNumber);
            else if (modelPart == ModelPart.Weapon)
                return Localizations.GetString(LocalizationEnum.WeaponSkin0, skinNumber);
            else if (modelPart == ModelPart.Shield)
                return Localizations.GetString(LocalizationEnum.ShieldSkin0, skinNumber);
            else if (modelPart == ModelPart.Skill)
                return BaseSkill.GetSkillName(catalogIndex);
            else
                return "Unknown item";
        }
        else
        {
            return SkinCatalog.GetNameByIndex(catalogIndex);
        }
    }

    public string GetShieldHealthBonus()
    {
        // Only shields carry a health bonus; other items get an empty string, so callers can
        // append the result unconditionally. Example: shieldHealth 350 yields "+350 " followed by
        // the localized hp word.
        if (modelPart == ModelPart.Shield)
        {
            return "+" + shieldHealth + " " + Localizations.GetString(LocalizationEnum.common_hp, 0);
        }

        return string.Empty;
    }

    /// <summary>
    /// Возвращает локализованное описание соответствующей части данных
    /// </summary>
    /// <returns>Локализованное описание</returns>
    public string GetAdditionalPropertiesCombined()
    {
        // Starting from an empty array rather than null means skills and any other part fall
        // through to an empty result instead of failing in the loop.
        string[] parts = new string[0];

        // The catalog is chosen from modelPart alone: Armor and Helmet read ArmorCatalog, Weapon
        // reads WeaponCatalog and Shield reads ShieldCatalog, all at catalogIndex.
        if (modelPart == ModelPart.Armor || modelPart == ModelPart.Helmet)
            parts = ArmorCatalog.catalog[catalogIndex].GetPropertiesDescription();
        else if (modelPart == ModelPart.Weapon)
            parts = WeaponCatalog.catalog[catalogIndex].GetPropertiesDescription();
        else if (modelPart == ModelPart.Shield)
            parts = ShieldCatalog.catalog[catalogIndex].GetPropertiesDescription();

        string result = string.Empty;
        // Lines are joined with a newline between them and none after the last, so parts {"A","B"}
        // become "A\nB".
        for (int i = 0; i < parts.Length; i++)
        {
            if (i > 0) result += "\n";
            result += parts[i];
        }

        return result;
    }

    //tags:[Descriptions]
    /// <summary>
    /// Возвращает локализованное описание соответствующей части данных
    /// </summary>
    /// <returns>Локализованное описание по строкам</returns>
    public string[] GetLocalizedDescriptionParts()
    {
        string[] lines = null;

        // Skins get the fixed three-line layout at the end of the method; equipment and skills are
        // described from their catalogs.
        if (modelType == ModelType.Man || modelType == ModelType.Woman)
        {
            if (modelPart == ModelPart.Armor || modelPart == ModelPart.Helmet)
                lines = ArmorCatalog.catalog[catalogIndex].GetPropertiesDescription();
            else if (modelPart == ModelPart.Weapon)
                lines = WeaponCatalog.catalog[catalogIndex].GetPropertiesDescription();
            else if (modelPart == ModelPart.Shield)
                lines = ShieldCatalog.catalog[catalogIndex].GetPropertiesDescription();
            else if (modelPart == ModelPart.Skill)
            {
                // Each skill level produces one multi-line entry, so the result has as many
                // elements as the card has levels.
                int levelCount = CardsCatalog.cards[catalogIndex].levels.Length;
                lines = new string[levelCount];
                for (int i = 0; i < levelCount; i++)
                {
                    // Level numbers shown are one-based, so entry 0 starts with two spaces, "1", a
                    // space and the lowercased gui_level string.
                    string line = "  " + (i + 1) + " " + Localizations.GetString(LocalizationEnum.gui_level, 0).ToLower() + "\n";
                    line += BaseSkill.GetSkillLevelDescription(catalogIndex, i);

                    // A rage cost of 0 shows the free-skill text; otherwise the #RAGE placeholder
                    // is replaced by the cost, so a cost of 25 turns "#RAGE" into "25".
                    int needRage = CardsCatalog.cards[catalogIndex].levels[i].rageCost;
                    string needRageText = needRage != 0
                        ? Localizations.GetString(LocalizationEnum.gui_need_rage_count).Replace("#RAGE", needRage.ToString())
                        : Localizations.GetString(LocalizationEnum.gui_skill_free);

                    // Newlines inside the localized rage text are flattened to spaces so it
                    // occupies a single line within the entry.
                    needRageText = needRageText.Replace("\n", " ");
                    line += "\n" + needRageText + "\n";

                    lines[i] = line;
                }
            }
            else
                lines = new string[] { "Unknown item" };
        }
        else
        {
            // Skins get their description, then a line holding a single space as a visual gap,
            // then the localized requirement text.
            string firstLine = SkinCatalog.GetDescriptionByIndex(catalogIndex);
            string secondLine = Localizations.GetString(LocalizationEnum.gui_to_receive_need_some_bestscore);
            lines = new string[] { firstLine, " ", secondLine };
        }

        return lines;
    }

    public string GetPerfomance()
    {
        // Any perfomanceType other than 1, including 0 for skins and skills, gets the protection
        // word, so callers should check perfomanceType before showing this.
        string result = showPerfomance.ToString() + " ";

        if (perfomanceType == 1)
            result += Localizations.GetString(LocalizationEnum.gui_perfomance_damage).ToLower();
        else
            result += Localizations.GetString(LocalizationEnum.gui_perfomance_protection).ToLower();

        return result;
    }

    /// <summary>
    /// Возвращает локализованное описание соответствующей части данных
    /// </summary>
    /// <returns>Локализованное описание объединённое в одну строку</returns>
    public string GetLocalizedDescriptionCombined(string line_starter = "")
    {
        string result = string.Empty;

        // The performance header is added only for weapons (1) or for shields and armor (2); skins
        // and skills start directly with their description lines.
        if (perfomanceType > 0)
        {
            // Example: a weapon with showPerfomance 800 and line_starter "- " begins with "- 800 "
            // and the lowercased damage string, then a newline.
            result += line_starter + showPerfomance + " ";

            if (perfomanceType == 1)
                result += Localizations.GetString(LocalizationEnum.gui_perfomance_damage).ToLower();
            else if (perfomanceType == 2)
                result += Localizations.GetString(LocalizationEnum.gui_perfomance_protection).ToLower();

            result += "\n";
        }

        string[] lines = GetLocalizedDescriptionParts();
        // Every description line gets the same prefix, and a newline separates lines, with none
        // after the last one.
        for (int i = 0; i < lines.Length; i++)
        {
            result += line_starter + lines[i];
            if (i < lines.Length - 1)
                result += "\n";
        }

        return result;
    }
    //\[Descriptions]

    public string GetLocalizedCondition()
    {
        string result = string.Empty;

        // Only purchased skills report a state; everything else, including unowned skills, returns
        // an empty string.
        if (modelPart == ModelPart.Skill && isAlreadyBurchased)
        {
            result = PlayerData.IsSkillActive(catalogIndex) ? Localizations.GetString(LocalizationEnum.gui_active)
                : Localizations.GetString(LocalizationEnum.gui_not_active);
        }

        return result;
    }

    public BundleSprite BSpriteForIcon()
    {
        string bundle_name = string.Empty;
        string sprite_name = string.Empty;

        // Only skills have an icon bundle here; the other types pass empty bundle and sprite names
        // to BundleSprite.Create.
        switch (itemType)
        {
            case ItemType.Armor:
                break;
            case ItemType.Weapon:
                break;
            case ItemType.Shield:
                break;
            case ItemType.Skill:
                bundle_name = "newui_itemicons_skills";
                // The sprite name is the skill name looked up by item id with "_1" appended.
                sprite_name = CardsCatalog.SkillNameById(itemId) + "_1";
                break;
            case ItemType.Skin:
                break;
        }

        return BundleSprite.Create(bundle_name, sprite_name);
    }

    public BundleSprite BSpriteForFullImage()
    {
        string bundle_name = string.Empty;
        string sprite_name = string.Empty;

        // Each full-image sprite name is a type prefix plus the item id, so a weapon with item id
        // 3 gives "imaged_sword_item_3"; armor uses the helmet images.
        switch (itemType)
        {
            case ItemType.Armor:
                bundle_name = "newui_itemsicons_imagedhelmets";
                sprite_name = "imaged_helmet_item_" + itemId;
                break;
            case ItemType.Weapon:
                bundle_name = "newui_itemsicons_imagedswords";
                sprite_name = "imaged_sword_item_" + itemId;
                break;
            case ItemType.Shield:
                bundle_name = "newui_itemsicons_imagedshields";
                sprite_name = "imaged_shield_item_" + itemId;
                break;
            case ItemType.Skill:
                // Skills have no full image, so callers get null here rather than a BundleSprite.
                return null;
            case ItemType.Skin:
                bundle_name = "newui_itemsicons_imagedskins";
                sprite_name = "imaged_skin_item_" + itemId;
                break;
        }

        return BundleSprite.Create(bundle_name, sprite_name);
    }

    public Material GradientMaterialForBG()
    {
        Material result = null;

        string materialName = null;

        // Skills leave materialName null, so no resource is loaded and null is returned.
        switch (itemType)
        {
            case ItemType.Armor:
            case ItemType.Weapon:
            case ItemType.Shield:
                materialName = "AmmunitionNormMaterial";

                // Equipped takes precedence over unavailable: an equipped item gets the selected
                // material even if isItemAvailable is false.
                if (isEquipped)
                    materialName = "AmmunitionSelectedMaterial";
                else if (!isItemAvailable)
                    materialName = "UnavailableMaterial";
                break;
            case ItemType.Skin:
                materialName = "SkinsNormMaterial";

                if (isEquipped)
                    materialName = "SkinsSelectedMaterial";
                else if (!isItemAvailable)
                    materialName = "UnavailableMaterial";
                break;
        }

        // Resources.Load returns null when no material exists at this path, so the result can be
        // null for a type that set a name.
        if (materialName != null)
            result = Resources.Load<Material>("Images/patterns/Equipment/" + materialName);

        return result;
    }

    public Color ColorForBG()
    {
        Color result = Color.white;

        // Mirrors GradientMaterialForBG's choice with fixed colors. Skills keep white, an equipped
        // item gets the selected color before availability is checked, and unavailable equipment
        // and unavailable skins share one gray.
        switch (itemType)
        {
            case ItemType.Armor:
            case ItemType.Weapon:
            case ItemType.Shield:
                result = new Color32(17, 52, 97, 255);

                if (isEquipped)
                    result = new Color32(17, 63, 105, 255);
                else if (!isItemAvailable)
                    result = new Color32(56, 56, 56, 255);
                break;
            case ItemType.Skin:
                result = new Color32(118, 41, 3, 255);

                if (isEquipped)
                    result = new Color32(119, 43, 0, 255);
                else if (!isItemAvailable)
                    result = new Color32(56, 56, 56, 255);
                break;
        }

        return result;
    }

    //tags:[scum;Common]
    /// <summary>
    /// Тип используемых данных
    /// </summary>
    public ItemType itemType
    {
        get
        {
            // Armor is the fallback, so a Man or Woman item whose part matches none of the checks
            // below is treated as armor.
            var result = ItemType.Armor;

            // Any model type other than Man or Woman marks the item as a whole skin, whatever its
            // part.
            if (modelType == ModelType.Man || modelType == ModelType.Woman)
            {
                if (modelPart == ModelPart.Weapon)
                    result = ItemType.Weapon;
                else if (modelPart == ModelPart.Shield)
                    result = ItemType.Shield;
                if (modelPart == ModelPart.Armor || modelPart == ModelPart.Helmet)
                    result = ItemType.Armor;
                if (modelPart == ModelPart.Skill)
                    result = ItemType.Skill;
            }
            else
            {
                result = ItemType.Skin;
            }

            return result;
        }
    }

    /// <summary>
    /// Этот "предмет" уже был куплен?
    /// </summary>
    public bool isAlreadyBurchased
    {
        get
        {
            // Ownership is a key lookup by itemId in the player's per-type dictionaries;
            // isUpgradingNow, itemLevel and shopGoldCost rely on this check before indexing those
            // dictionaries directly.
            bool result = false;

            switch (itemType)
            {
                case ItemType.Weapon:
                    result = PlayerData.preferences.weaponsInfo.ContainsKey(itemId);
                    break;
                case ItemType.Shield:
                    result = PlayerData.preferences.shieldsInfo.ContainsKey(itemId);
                    break;
                case ItemType.Armor:
                    result = PlayerData.preferences.armorsInfo.ContainsKey(itemId);
                    break;
                case ItemType.Skill:
                    // A skill counts as owned only if its entry exists and holds at least one
                    // item, so an entry with count 0 reads as not purchased.
                    result = PlayerData.preferences.skillsInfo.ContainsKey(itemId) &&
                                 PlayerData.preferences.skillsInfo[itemId].itemsCount > 0;
                    break;
                case ItemType.Skin:
                    result = PlayerData.preferences.skinsInfo.ContainsKey(itemId);
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Достаточно ли ресурсов для покупки "предмета"?
    /// </summary>
    public bool isCanBePurchased
    {
        get
        {
            bool result = false;

            // Currency and price come from costType and currentCost. While equipment is upgrading,
            // the check is against crystals for the finishing price; otherwise it is against gold
            // for the upgrade cost.
            int nextUpgradeCostType = costType;
            int nextUpgradeCost = currentCost;

            // A cost of 0 or less never counts as purchasable, and cost types other than 0 and 1
            // fall through as false. Example: a cost of 300 in gold with 250 gold gives false, and
            // with 300 gold gives true.
            if (nextUpgradeCost > 0)
            {
                if (nextUpgradeCostType == 0)
                    result = nextUpgradeCost <= PlayerData.preferences.goldCount;
                else if (nextUpgradeCostType == 1)
                    result = nextUpgradeCost <= PlayerData.preferences.crystallsCount;
            }

            return result;
        }
    }

    public bool isNextUpgradeExist
    {
        get
        {
            switch (itemType)
            {
                case ItemType.Weapon:
                    // The item must be owned; the test compares catalogIndex * 4 plus the stored
                    // level against (catalog length - 1) * 4 + 4. Example: a 5-entry catalog,
                    // index 2 and level 3 give 11 <= 20, so true.
                    if (PlayerData.preferences.weaponsInfo.ContainsKey(itemId) &&
                        catalogIndex * 4 + PlayerData.preferences.weaponsInfo[itemId].level <= (WeaponCatalog.catalog.Length - 1) * 4 + 4)
                        return true;
                    break;
                case ItemType.Shield:
                    if (PlayerData.preferences.shieldsInfo.ContainsKey(itemId) &&
                        catalogIndex * 4 + PlayerData.preferences.shieldsInfo[itemId].level <= (ShieldCatalog.catalog.Length - 1) * 4 + 4)
                        return true;
                    break;
                case ItemType.Armor:
                    if (PlayerData.preferences.armorsInfo.ContainsKey(itemId) &&
                        catalogIndex * 4 + PlayerData.preferences.armorsInfo[itemId].level <= (ArmorCatalog.catalog.Length - 1) * 4 + 4)
                        return true;
                    break;
                case ItemType.Skill:
                    // For skills, the next level exists while the stored level is below the card's
                    // level count: level 2 of 3 gives true, and level 3 gives false.
                    if (PlayerData.preferences.skillsInfo.ContainsKey(itemId) &&
                        PlayerData.preferences.skillsInfo[itemId].level < CardsCatalog.cards[catalogIndex].levels.Length)
                        return true;
                    break;
            }
            return false;
        }
    }
    public int getNextUpgradeCost
    {
        get
        {
            // Owned equipment reads the cost stored in the player's item info, and skills use
            // currentCost; skins and unowned equipment give 0.
            switch (itemType)
            {
                case ItemType.Weapon:
                    if (PlayerData.preferences.weaponsInfo.ContainsKey(itemId))
                        return PlayerData.preferences.weaponsInfo[itemId].nextUpgradeCost;
                    break;
                case ItemType.Shield:
                    if (PlayerData.preferences.shieldsInfo.ContainsKey(itemId))
                        return PlayerData.preferences.shieldsInfo[itemId].nextUpgradeCost;
                    break;
                case ItemType.Armor:
                    if (PlayerData.preferences.armorsInfo.ContainsKey(itemId))
                        return PlayerData.preferences.armorsInfo[itemId].nextUpgradeCost;
                    break;
                case ItemType.Skill:
                    return currentCost;
            }
            return 0;
        }
    }
    public bool isCanBeUpgraded
    {
        get
        {
            // Owned and affordable; affordability uses currentCost, which for owned equipment is
            // nonzero only during an upgrade.
            return isAlreadyBurchased && isCanBePurchased;
        }
    }

    public bool isCanBeForcePurchased
    {
        get
        {
            // Returns true unconditionally, regardless of item type or state.
            return true;
        }
    }
    /// <summary>
    /// Выполняется ли текущая покупка прямо сейчас?
    /// </summary>
    public bool isUpgradingNow
    {
        get
        {
            bool result = false;

            // The dictionaries are indexed directly, which works only because isAlreadyBurchased
            // has confirmed the key exists (and, for skills, that the count is positive).
            if (isAlreadyBurchased)
            {
                switch (itemType)
                {
                    case ItemType.Weapon:
                        result = PlayerData.preferences.weaponsInfo[itemId].is_upgrading;
                        break;
                    case ItemType.Shield:
                        result = PlayerData.preferences.shieldsInfo[itemId].is_upgrading;
                        break;
                    case ItemType.Armor:
                        result = PlayerData.preferences.armorsInfo[itemId].is_upgrading;
                        break;
                    case ItemType.Skill:
                        result = PlayerData.preferences.skillsInfo[itemId].is_upgrading;
                        break;
                    case ItemType.Skin:
                        result = PlayerData.preferences.skinsInfo[itemId].is_upgrading;
                        break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Доступен ли текущий предмет для экипировки?
    /// </summary>
    public bool isCanBeUquipped
    {
        get
        {
            bool result = false;

            if (isAlreadyBurchased)
            {
                switch (itemType)
                {
                    case ItemType.Weapon:
                    case ItemType.Shield:
                    case ItemType.Armor:
                        // Owned equipment cannot be equipped while it is being upgraded; owned
                        // skills and skins can be equipped at any time, and unowned items never.
                        result = !isUpgradingNow;
                        break;
                    case ItemType.Skill:
                        result = true;
                        break;
                    case ItemType.Skin:
                        result = true;
                        break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Используется ли данная вещь прямо сейчас?
    /// </summary>
    public bool isEquipped
    {
        get
        {
            bool result = false;

            // The player's equipped slots hold catalog indexes, while ownership dictionaries are
            // keyed by itemId, so comparisons here use catalogIndex.
            switch (itemType)
            {
                case ItemType.Weapon:
                    result = PlayerData.preferences.equippedWeapon == catalogIndex;
                    break;
                case ItemType.Shield:
                    result = PlayerData.preferences.equippedShield == catalogIndex;
                    break;
                case ItemType.Armor:
                    result = PlayerData.preferences.equippedArmor == catalogIndex;
                    break;
                case ItemType.Skill:
                    result = PlayerData.IsSkillActive(catalogIndex);
                    break;
                case ItemType.Skin:
                    result = PlayerData.preferences.equippedSkin == catalogIndex;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Уровень улучшение "предмета"
    /// </summary>
    public int itemLevel
    {
        get
        {
            // Defaults to 1 for unowned items, for skins and for the Armor part, which is not
            // among the branches below; only Skill, Weapon, Shield and Helmet parts read a stored
            // level.
            int result = 1;
            if (modelPart == ModelPart.Skill)
            {
                if (isAlreadyBurchased)
                    result = PlayerData.preferences.skillsInfo[itemId].level;
            }
            else
            {
                if (modelPart == ModelPart.Weapon)
                {
                    if (isAlreadyBurchased)
                        result = PlayerData.preferences.weaponsInfo[itemId].level;
                }
                else if (modelPart == ModelPart.Shield)
                {
                    if (isAlreadyBurchased)
                        result = PlayerData.preferences.shieldsInfo[itemId].level;
                }
                else if (modelPart == ModelPart.Helmet)
                {
                    if (isAlreadyBurchased)
                        result = PlayerData.preferences.armorsInfo[itemId].level;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Идентификатор получаемый из каталога
    /// </summary>
    public int itemId
    {
        get
        {
            int result = 0;

            // For equipment, the id is the catalog entry's itemLevel value; for skills and skins
            // it is the catalog index itself.
            switch (itemType)
            {
                case ItemType.Weapon:
                    result = WeaponCatalog.catalog[catalogIndex].itemLevel;
                    break;
                case ItemType.Shield:
                    result = ShieldCatalog.catalog[catalogIndex].itemLevel;
                    break;
                case ItemType.Armor:
                    result = ArmorCatalog.catalog[catalogIndex].itemLevel;
                    break;
                case ItemType.Skill:
                case ItemType.Skin:
                    result = catalogIndex;
                    break;
            }

            return result;
        }
    }

    public int shieldHealth
    {
        get
        {
            int result = 0;

            switch (itemType)
            {
                case ItemType.Shield:
                    // Integer arithmetic with h = healthPerShieldLevel: h + catalogIndex * h + (h
                    // / 4) * (itemLevel - 1). Example: h 100, index 2 and level 3 give 100 + 200 +
                    // 25 * 2 = 350. h / 4 truncates, so h 10 adds 2 per level.
                    result = BattleCatalog.healthPerShieldLevel + catalogIndex * BattleCatalog.healthPerShieldLevel + (BattleCatalog.healthPerShieldLevel / 4) * (itemLevel - 1);
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Числовое значение улучшений в зависимости от уровня
    /// </summary>
    public int showPerfomance
    {
        get
        {
            int result = 0;

            switch (itemType)
            {
                case ItemType.Weapon:
                    // While upgrading, only the base catalog value is shown; otherwise 150 is
                    // added per level above 1, so base 500 at level 3 gives 800.
                    if (isUpgradingNow)
                        result = WeaponCatalog.catalog[catalogIndex].showDamage;
                    else
                        result = WeaponCatalog.catalog[catalogIndex].showDamage + (150) * (itemLevel - 1);
                    break;
                case ItemType.Shield:
                    if (isUpgradingNow)
                        result = ShieldCatalog.catalog[catalogIndex].showDefence;
                    else
                        result = ShieldCatalog.catalog[catalogIndex].showDefence + (150) * (itemLevel - 1);
                    break;
                case ItemType.Armor:
                    if (isUpgradingNow)
                        result = ArmorCatalog.catalog[catalogIndex].showDefence;
                    else
                        result = ArmorCatalog.catalog[catalogIndex].showDefence + (150) * (itemLevel - 1);
                    break;
            }

            return result;
        }
    }
    /// <summary>
    /// 0 - снаряжение и умения
    /// 1 - оружие
    /// 2 - щит или броня
    /// </summary>
    public int perfomanceType
    {
        get
        {
            int result = 0;

            // Yields 1 for weapons, 2 for shields and armor, and 0 for skills and skins;
            // GetPerfomance and GetLocalizedDescriptionCombined branch on these values.
            switch (itemType)
            {
                case ItemType.Weapon:
                    result = 1;
                    break;
                case ItemType.Shield:
                case ItemType.Armor:
                    result = 2;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Перманентная стоимость предмета для начала покупки или улучшения
    /// </summary>
    public int shopGoldCost
    {
        get
        {
            int result = 0;

            // Branches on modelPart directly rather than on itemType, so Armor and Helmet both
            // read ArmorCatalog, and any non-Man/Woman model reads SkinCatalog.
            if (modelType == ModelType.Man || modelType == ModelType.Woman)
            {
                if (modelPart == ModelPart.Weapon)
                {
                    result = WeaponCatalog.catalog[catalogIndex].upgradeCost;
                }
                else if (modelPart == ModelPart.Shield)
                {
                    result = ShieldCatalog.catalog[catalogIndex].upgradeCost;
                }
                else if (modelPart == ModelPart.Armor || modelPart == ModelPart.Helmet)
                {
                    result = ArmorCatalog.catalog[catalogIndex].upgradeCost;
                }
                else if (modelPart == ModelPart.Skill)
                {
                    // Skills are priced at their next level: the stored level indexes levels, so
                    // level 1 of a 3-level card reads levels[1]. A level equal to the count
                    // returns -1 to mark that no upgrade remains, and an unowned skill reads
                    // levels[0].
                    CardsCatalog.CardParams skillParams = CardsCatalog.cards[catalogIndex];
                    if (isAlreadyBurchased)
                    {
                        InventoryHelper.ItemInfo skillInfo = PlayerData.preferences.skillsInfo[itemId];
                        if (skillInfo.level < skillParams.levels.Length)
                            result = skillParams.levels[skillInfo.level].upgradeCost;
                        else
                            result = -1;
                    }
                    else
                    {
                        result = skillParams.levels[0].upgradeCost;
                    }
                }
            }
            else
            {
                result = SkinCatalog.catalog[catalogIndex].cost;
            }

            return result;
        }
    }

    /// <summary>
    /// Текущая стоимость предмета для начала покупки или улучшения
    /// </summary>
    public int currentCost
    {
        get
        {
            int result = 0;

            // Unowned equipment costs the catalog upgradeCost. Owned equipment costs 0 unless it
            // is upgrading; then the cost is the crystal price to finish, computed from the
            // catalog's crystal and time values and the remaining seconds.
            switch (itemType)
            {
                case ItemType.Weapon:
                    WeaponCatalog param = WeaponCatalog.catalog[catalogIndex];
                    {
                        if (isAlreadyBurchased)
                        {
                            if (isUpgradingNow)
                                result = InventoryHelper.GetTimeCrystallCost(
                                    (float)param.crystalsToUpgrade,
                                    (float)param.secondsToUpgrade,
                                    (float)remainSecondsToUpgrade);
                        }
                        else
                        {
                            result = param.upgradeCost;
                        }
                    }
                    break;
                case ItemType.Shield:
                    ShieldCatalog param2 = ShieldCatalog.catalog[catalogIndex];
                    {
                        if (isAlreadyBurchased)
                        {
                            if (isUpgradingNow)
                                result = InventoryHelper.GetTimeCrystallCost(
                                    (float)param2.crystalsToUpgrade,
                                    (float)param2.secondsToUpgrade,
                                    (float)remainSecondsToUpgrade);
                        }
                        else
                        {
                            result = param2.upgradeCost;
                        }
                    }
                    break;
                case ItemType.Armor:
                    ArmorCatalog param3 = ArmorCatalog.catalog[catalogIndex];
                    {
                        if (isAlreadyBurchased)
                        {
                            if (isUpgradingNow)
                                result = InventoryHelper.GetTimeCrystallCost(
                                    (float)param3.crystalsToUpgrade,
                                    (float)param3.secondsToUpgrade,
                                    (float)remainSecondsToUpgrade);
                        }
                        else
                        {
                            result = param3.upgradeCost;
                        }
                    }
                    break;
                case ItemType.Skill:
                    CardsCatalog.CardParams param4 = CardsCatalog.cards[catalogIndex];
                    // Skills always report the first level's cost, whatever level is owned;
                    // shopGoldCost is the member that follows the owned level.
                    result = param4.levels[0].upgradeCost;
                    break;
                case ItemType.Skin:
                    // Skins cost their catalog price until bought, and 0 afterwards.
                    if (!isAlreadyBurchased)
                        result = SkinCatalog.catalog[catalogIndex].cost;
                    break;
            }

            return result;
        }
    }

    public int ItemsCount
    {
        get
        {
            // Skills are stackable and report the stored count (0 when absent); every other type
            // counts as a single item.
            if (itemType == ItemType.Skill)
            {
                if (PlayerData.preferences.skillsInfo.ContainsKey(itemId))
                {
                    return PlayerData.preferences.skillsInfo[itemId].itemsCount;
                }
                else
                {
                    return 0;
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// Тип ресурса из которого будет производиться покупка
    /// </summary>
    public int costType
    {
        get
        {
            int result = 0;

            switch (itemType)
            {
                case ItemType.Weapon:
                case ItemType.Shield:
                case ItemType.Armor:
                    // Equipment switches to crystals (1) only while upgrading, matching the
                    // finishing price in currentCost; skills read level 0's cost type, and skins
                    // their catalog entry's.
                    if (isUpgradingNow)
                        result = 1;
                    else
                        result = 0;
                    break;
                case ItemType.Skill:
                    result = CardsCatalog.cards[catalogIndex].levels[0].costType;
                    break;
                case ItemType.Skin:
                    result = SkinCatalog.catalog[catalogIndex].costType;
                    break;
            }

            return result;
        }
    }

    public string requirementsLocalizedText
    {
        get
        {
            switch (itemType)
            {
                case ItemType.Armor:
                case ItemType.Weapon:
                case ItemType.Shield:
                    return Localizations.GetString(LocalizationEnum.gui_item_unvailable);
                case ItemType.Skin:
                    string itemName = GetLocalizedName();
                    // The "#" placeholder in the requirement text is replaced by the skin's
                    // localized name, and the points needed from SkinCatalog are appended on a new
                    // line; skills get an empty string.
                    return Localizations.GetString(LocalizationEnum.gui_to_receive_need_some_bestscore).Replace("#", itemName) + "\n" +
                           SkinCatalog.GetNeedPoints(itemId);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Доступен ли текущий предмет для покупки?
    /// </summary>
    public bool isItemAvailable
    {
        get
        {
            // Owned items are always available; skills stay true because their case leaves the
            // default untouched.
            bool result = true;

            switch (itemType)
            {
                case ItemType.Weapon:
                    result = WeaponCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased;
                    break;
                case ItemType.Shield:
                    result = ShieldCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased;
                    break;
                case ItemType.Armor:
                    result = ArmorCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased;
                    break;
                case ItemType.Skill:
                    break;
                case ItemType.Skin:
                    result = SkinCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Необходимое число секунд для улучшения
    /// </summary>
    public int secondsToUpgrade
    {
        get
        {
            int result = 0;
            switch (itemType)
            {
                case ItemType.Weapon:
                    result = WeaponCatalog.catalog[catalogIndex].secondsToUpgrade;
                    break;
                case ItemType.Shield:
                    result = ShieldCatalog.catalog[catalogIndex].secondsToUpgrade;
                    break;
                case ItemType.Armor:
                    result = ArmorCatalog.catalog[catalogIndex].secondsToUpgrade;
                    break;
                case ItemType.Skill:
                    // For skills, the stored level indexes the card's levels and gives the next
                    // level's time; at the maximum level the guard leaves 0.
                    if (itemLevel < CardsCatalog.cards[catalogIndex].levels.Length)
                        result = CardsCatalog.cards[catalogIndex].levels[itemLevel].secondsToUpgrade;
                    break;
                case ItemType.Skin:
                    result = SkinCatalog.catalog[catalogIndex].secondsToUpgrade;
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Число секунд необходимых для улучшения в текущий момент времени
    /// </summary>
    public int remainSecondsToUpgrade
    {
        get
        {
            int result = 0;

            // Only an item being upgraded reports remaining time, and skins fall through to 0 even
            // then; this value feeds the crystal price in currentCost.
            if (isUpgradingNow)
            {
                switch (itemType)
                {
                    case ItemType.Weapon:
                        result = PlayerData.preferences.weaponsInfo[itemId].secondsToUpgrade;
                        break;
                    case ItemType.Shield:
                        result = PlayerData.preferences.shieldsInfo[itemId].secondsToUpgrade;
                        break;
                    case ItemType.Armor:
                        result = PlayerData.preferences.armorsInfo[itemId].secondsToUpgrade;
                        break;
                    case ItemType.Skill:
                        result = PlayerData.preferences.skillsInfo[itemId].secondsToUpgrade;
                        break;
                }
            }

            return result;
        }
    }

    //tags:[Information methods]
    /// <summary>
    /// Индекс получаемый из соответствующего каталога
    /// </summary>
    int _catalogIndex = -1;
    /// <summary>
    /// The index is cached in _catalogIndex, which starts at -1 and is set directly by the DataFor
    /// factories. When it is unset, weapons and shields search their catalog by skin number and
    /// stay -1 if nothing matches, so the search repeats on every access.
    /// </summary>
    public int catalogIndex
    {
        get
        {
            if (_catalogIndex < 0)
            {
                if (modelType == ModelType.Man || modelType == ModelType.Woman)
                {

                    if (modelPart == ModelPart.Weapon)
                    {
                        for (int i = 0; i < WeaponCatalog.catalog.Length && _catalogIndex < 0; i++)
                        {
                            if (WeaponCatalog.catalog[i].skin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else if (modelPart == ModelPart.Shield)
                    {
                        for (int i = 0; i < ShieldCatalog.catalog.Length && _catalogIndex < 0; i++)
                        {
                            if (ShieldCatalog.catalog[i].skin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else if (modelPart == ModelPart.Helmet)
                    {
                        // Helmets default to index 0 when no entry's helmetSkin matches, so an
                        // unknown helmet skin resolves to the first armor.
                        _catalogIndex = 0;

                        for (int i = 0; i < ArmorCatalog.catalog.Length; i++)
                        {
                            if (ArmorCatalog.catalog[i].helmetSkin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The Armor and Skill parts take skinNumber as the index directly.
                        _catalogIndex = skinNumber;
                    }
                }
                else
                {
                    // Skins search for the entry whose skin value equals the numeric model type,
                    // falling back to 0 when none matches.
                    _catalogIndex = 0;
                    for (int i = 0; i < SkinCatalog.catalog.Length; i++)
                    {
                        if (SkinCatalog.catalog[i].skin == (int)modelType)
                        {
                            _catalogIndex = i;
                            break;
                        }
                    }
                }
            }
            return _catalogIndex;
        }
    }

    /// <summary>
    /// Является ли текущий объект скином (может использоваться как быстрый переход к сравнению)
    /// </summary>
    public bool isSkin
    {
        get
        {
            // Uses the same Man/Woman test that itemType uses to pick the Skin type.
            if (modelType == ModelType.Man || modelType == ModelType.Woman)
                return false;
            else
                return true;
        }
    }

    //\[Information methods]
    //tags:[Quick access fields]
    /// <summary>
    /// Обёртка для более удобного использования цвета границы
    /// </summary>
    public int borderColor
    {
        get
        {
            // Clamping runs first so the nested lookup below stays within the color tables for the
            // model, skin and color indexes.
            CheckAndFixIntegrity();
            // The lookup selects modelsSet by model type, then skinSet by part, then the skin
            // number, then colorSet by color index.
            return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet[skinColor].borderColor;
        }
    }

    /// <summary>
    /// Обёртка для более удобного использования цвета внутренностей
    /// </summary>
    public Color innerColor
    {
        get
        {
            CheckAndFixIntegrity();
            return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet[skinColor].innerColor;
        }
    }

    /// <summary>
    /// Обёртка для более удобного использования прочих параметров цвета
    /// </summary>
    [XmlIgnore]
    public ColorsMeta.PickerColor[] skinColors
    {
        get
        {
            // Returns the whole color array for the current skin after clamping; XmlIgnore keeps
            // XmlSerializer from writing it.
            CheckAndFixIntegrity();
            return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet;
        }
    }

    //\[Quick access fields]

    /// <summary>
    /// Проверка целосности данных по каждой из частей структуры
    /// </summary>
    void CheckAndFixIntegrity()
    {
        // Called first because every check below reads ColorsMeta.modelsSet.
        ColorsMeta.InitColors();

        // Model type is clamped first because the skin and color checks index modelsSet with it.
        // Example: with 3 model sets, modelType 5 becomes 2.
        if ((int)modelType >= ColorsMeta.modelsSet.Length)
            modelType = (ModelType)(ColorsMeta.modelsSet.Length - 1);

        // A too-large skin number becomes the last skin for this model and part, so 4 skins and
        // skinNumber 7 give 3. modelPart and negative values are not clamped and must already be
        // in range.
        if (skinNumber >= ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart].Length)
            skinNumber = ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart].Length - 1;

        // An out-of-range color resets to 0 rather than to the last color, so color 9 with 4
        // colors becomes 0.
        if (skinColor >= ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet.Length)
            skinColor = 0;
    }
    //\[scum]
}
