using UnityEngine;

/// <summary>
/// Destroys its own GameObject on the first frame it starts.
/// </summary>
public class DestroyOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Destroy(gameObject);
	}
}
