using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker component describing what an item dropped onto this area turns into or where it is sent.
/// </summary>
public class drop_area : MonoBehaviour {

	public bool ConvertTo_parus;
	public bool ConvertTo_abord;
	public bool ConvertTo_canon;

	public bool Drop_to_My_Ship;
	public bool Drop_to_Town;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
