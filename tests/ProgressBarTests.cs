using UnityEngine;
using Xunit;

public class ProgressBarTests
{
	[Fact]
	public void AnimatedValueRunsThroughTheFramesAndShowsOnTheScreen()
	{
		if (FreshGame.Run(this)) return;
		EngineDriver.Reset();
		GameObject barObject = EngineDriver.CreatePlaceholder("DownloadBar", true);
		ProgressBar bar = barObject.AddComponent<ProgressBar>();
		bar.CreateBar(200f, 38f);

		bar.SetProgressValueWithAnimation(0.75f, 0.5f, "75%");
		EngineDriver.RunFor(0.25f);
		Assert.InRange(bar.currentProgressValue, 0.1f, 0.7f);
		EngineDriver.RunFor(0.5f);

		Assert.Equal(0.75f, bar.currentProgressValue, 3);
		Assert.Equal(-50f, bar.coloredTiledTransform.sizeDelta.x, 3);
		Assert.Contains("\"75%\"", EngineDriver.Screen());
	}
}
