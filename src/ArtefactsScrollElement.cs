using UnityEngine.UI;

/// <summary>
/// One artefact the player owns: its picture, name and description.
/// </summary>
public class ArtefactsScrollElement : ScrollElement
{
	public ImageLoader image_artefact;
	public Text text_name;
	public Text text_description;

	new public static ArtefactsScrollElement Create()
	{
		return ScrollElement.Create("ArtefactsScrollElement") as ArtefactsScrollElement;
	}

	/// <summary>
	/// artefactId 7 shows "artifact_7" from the artifacts bundle, named by "Artifact_7".
	/// </summary>
	public void SetArtefactData(int artefactId)
	{
		image_artefact.bundleName = "newui_itemicons_artifacts";
		image_artefact.assetName = "artifact_" + artefactId;
		image_artefact.imageName = image_artefact.assetName;
		image_artefact.ShowImage();
		text_name.text = Localizations.GetString("Artifact_" + artefactId, 0, true);
		text_description.text = Localizations.GetString("artifact_desription_" + artefactId, 0, true);
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(28f, 32f);
	}
}
