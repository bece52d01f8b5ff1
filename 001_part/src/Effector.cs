/*
 * Publishes the most recently awakened Effector through a static field and holds an editable
 * renderer list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effector : MonoBehaviour {

    public static Effector instance;
    public List<Renderer> visual_effects = new List<Renderer>(0);

    private void Awake()
    {
        instance = this;
    }

    void Start () {
	
	}
	
	void Update () {
	
	}
}
