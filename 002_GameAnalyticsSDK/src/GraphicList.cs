/*
 * Holds an inspector-assigned array of UI graphics, empty by default.
 */
using UnityEngine;

public class GraphicList : MonoBehaviour
{
	public UnityEngine.UI.Graphic[] m_graphics = new UnityEngine.UI.Graphic[0];
}
