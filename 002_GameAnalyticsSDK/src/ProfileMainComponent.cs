/*
 * A BaseComponent subclass with no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
					   
public class ProfileMainComponent : BaseComponent {
}
