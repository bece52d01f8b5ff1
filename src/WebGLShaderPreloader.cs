using UnityEngine;

/// <summary>
/// WebGL only: the shaders are warmed up when the game starts, and the materials of objects loaded
/// from asset bundles get the player's own shader of the same name (ReassignShader), as the
/// bundles' copies do not run there.
/// </summary>
public class WebGLShaderPreloader : MonoBehaviour
{
	private void Start()
	{
		Shader.WarmupAllShaders();
	}

	public static void ReassignShader(Material material)
	{
		if (material != null && material.shader != null)
		{
			material.shader = Shader.Find(material.shader.name);
		}
	}
}
