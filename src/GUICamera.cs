/*
 * Exposes the most recently started GUICamera through a static property.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
	private static GUICamera instance;
	public static GUICamera Instance
	{
		get { return instance; }
	}

	void Start () 
	{
		instance = this;
	}
}
