using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clan's flag: one to seven vertical stripes, each in a colour of colorList, and a symbol in
/// one of those colours. Sent to and read from the server as JSON: "stripes", "stripe_colors",
/// "symbol" and "symbol_color".
/// </summary>
public class ClanFlagData
{
	public const int MAX_STRIPES = 7;

	/// <summary>
	/// The symbols, in the order of the symbol buttons.
	/// </summary>
	public enum SymbolType
	{
		Symbol0,
		Symbol1,
		Symbol2,
		Symbol3,
		Symbol4,
		Symbol5
	}

	/// <summary>
	/// The flag colours; a colour id is an index here.
	/// </summary>
	public static Color[] colorList = new Color[]
	{
		new Color32(255, 255, 255, 255),
		new Color32(255, 214, 0, 255),
		new Color32(255, 128, 0, 255),
		new Color32(200, 20, 20, 255),
		new Color32(130, 40, 160, 255),
		new Color32(30, 80, 200, 255),
		new Color32(30, 150, 50, 255),
		new Color32(20, 20, 20, 255)
	};

	public int stripeCount = 1;
	/// <summary>
	/// One colour id for each possible stripe; the first stripeCount are shown.
	/// </summary>
	public int[] stripeColorIds = new int[MAX_STRIPES];
	public SymbolType symbol;
	public int symbolColorId;

	public ClanFlagData()
	{
	}

	public ClanFlagData(ClanFlagData source)
	{
		stripeCount = source.stripeCount;
		stripeColorIds = (int[])source.stripeColorIds.Clone();
		symbol = source.symbol;
		symbolColorId = source.symbolColorId;
	}

	/// <summary>
	/// Missing fields keep the defaults: one stripe, colour 0, the first symbol.
	/// </summary>
	public ClanFlagData(IDictionary data)
	{
		stripeCount = Catalogs.GetIntField(data, "stripes", 1);
		IList colors = (data != null) ? data["stripe_colors"] as IList : null;
		if (colors != null)
		{
			for (int i = 0; i < colors.Count && i < MAX_STRIPES; i++)
			{
				stripeColorIds[i] = (int)(double)colors[i];
			}
		}
		symbol = (SymbolType)Catalogs.GetIntField(data, "symbol", 0);
		symbolColorId = Catalogs.GetIntField(data, "symbol_color", 0);
	}

	/// <summary>
	/// A random flag for a new clan. Returns this flag.
	/// </summary>
	public ClanFlagData SetRandomParams()
	{
		stripeCount = Random.Range(1, MAX_STRIPES + 1);
		for (int i = 0; i < MAX_STRIPES; i++)
		{
			stripeColorIds[i] = Random.Range(0, colorList.Length);
		}
		symbol = (SymbolType)Random.Range(0, System.Enum.GetValues(typeof(SymbolType)).Length);
		symbolColorId = Random.Range(0, colorList.Length);
		return this;
	}

	public string JsonData()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["stripes"] = stripeCount;
		data["stripe_colors"] = stripeColorIds;
		data["symbol"] = (int)symbol;
		data["symbol_color"] = symbolColorId;
		return MiniJSON_dortador.jsonEncode(data);
	}
}
