/*
 * Holds menuState, a static string that the stage goal scripts set when a stage is complete.
 */
using System;
using UnityEngine;

[System.Serializable]
public class staticsScript : MonoBehaviour
{
	/* Global variables */
	public static string menuState = "default";
	
	public virtual void Main()
	{
	}
}
