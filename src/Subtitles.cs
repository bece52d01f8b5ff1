using System;
using UnityEngine;

/// <summary>
/// The subtitles of a cutscene, on the cutscene's prefab: while it plays, the line whose time has
/// come is shown in subtitle_text (localized by its key); once moovie_length seconds have passed,
/// onMoovieFinish is called, once.
/// </summary>
public class Subtitles : MonoBehaviour
{
	[Serializable]
	public class Line
	{
		public float start_time;
		public float end_time;
		public string localization_key;
	}

	public TextMesh subtitle_text;
	public Line[] lines;
	public float moovie_length;
	public Action onMoovieFinish;

	private float tm = 0f;
	private bool is_finished = false;
	private Line shown_line = null;

	private void Update()
	{
		if (is_finished)
		{
			return;
		}
		tm += Time.deltaTime;
		Line line = null;
		for (int i = 0; i < lines.Length; i++)
		{
			if (tm >= lines[i].start_time && tm < lines[i].end_time)
			{
				line = lines[i];
				break;
			}
		}
		if (line != shown_line)
		{
			shown_line = line;
			subtitle_text.text = line != null ? Localizations.GetString(line.localization_key) : string.Empty;
		}
		if (tm >= moovie_length)
		{
			is_finished = true;
			if (onMoovieFinish != null)
			{
				onMoovieFinish();
			}
		}
	}
}
