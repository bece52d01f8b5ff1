using System.Collections;
using UnityEngine;

/// <summary>
/// The colours each installed skin comes in, read once from the resource ColorsMeta: for every
/// model type and model part, one list of colours per skin number.
/// </summary>
public class ColorsMeta
{
	private const string RESOURCE = "ColorsMeta";

	/// <summary>
	/// One colour a player can pick: the inner colour, and the number of the border colour that
	/// goes with it.
	/// </summary>
	public class PickerColor
	{
		public int borderColor;
		public Color innerColor;

		public PickerColor(int _borderColor, Color _innerColor)
		{
			borderColor = _borderColor;
			innerColor = _innerColor;
		}
	}

	public class SkinColors
	{
		public PickerColor[] colorSet;
	}

	public class ModelColors
	{
		/// <summary>
		/// Indexed by ModelPart, then by skin number.
		/// </summary>
		public SkinColors[][] skinSet;
	}

	/// <summary>
	/// Indexed by ModelType. Empty until InitColors has run.
	/// </summary>
	public static ModelColors[] modelsSet = new ModelColors[0];

	/// <summary>
	/// Reads the resource on the first call; later calls do nothing.
	/// </summary>
	public static void InitColors()
	{
		if (modelsSet.Length > 0)
		{
			return;
		}

		IDictionary meta = (IDictionary)MiniJSON_dortador.jsonDecode(Resources.Load<TextAsset>(RESOURCE).text);
		ModelColors[] models = new ModelColors[(int)ModelType.ModelCount];
		for (int model = 0; model < models.Length; model++)
		{
			IDictionary modelData = (IDictionary)meta[((ModelType)model).ToString()];
			models[model] = new ModelColors();
			models[model].skinSet = new SkinColors[System.Enum.GetValues(typeof(ModelPart)).Length][];
			for (int part = 0; part < models[model].skinSet.Length; part++)
			{
				IList skins = (IList)modelData[((ModelPart)part).ToString()];
				models[model].skinSet[part] = new SkinColors[skins.Count];
				for (int skin = 0; skin < skins.Count; skin++)
				{
					IList colors = (IList)skins[skin];
					SkinColors skinColors = new SkinColors();
					skinColors.colorSet = new PickerColor[colors.Count];
					for (int i = 0; i < colors.Count; i++)
					{
						// A colour is [border colour number, r, g, b] with 0-255 channels.
						IList color = (IList)colors[i];
						skinColors.colorSet[i] = new PickerColor((int)(double)color[0],
							new Color((float)(double)color[1] / 255f, (float)(double)color[2] / 255f, (float)(double)color[3] / 255f));
					}
					models[model].skinSet[part][skin] = skinColors;
				}
			}
		}
		modelsSet = models;
	}
}
