/*
 * Removes only this component, not its GameObject, as soon as it wakes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PC_Only : MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Object.DestroyImmediate(this);
	}
}
