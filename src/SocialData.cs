using System;
using UnityEngine;

/// <summary>
/// A player's profile on one social network.
/// </summary>
public class SocialData
{
	public SocialNet net;
	public string socialId;
	public string userName;
	/// <summary>
	/// Address of the profile photo, as the network's plugin gives it; empty when it has none.
	/// </summary>
	public string photoUrl = string.Empty;

	/// <summary>
	/// Hands over the profile photo once it is loaded, or the default avatar picture when the
	/// profile has no photo or it cannot be loaded.
	/// </summary>
	public void GetPhotoTexture(Action<Texture2D> onLoaded)
	{
		if (string.IsNullOrEmpty(photoUrl))
		{
			onLoaded(AvatarsCache.defaultTexture);
			return;
		}
		AvatarsCache.GetPhoto(photoUrl, onLoaded);
	}
}
