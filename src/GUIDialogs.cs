/*
 * Holds the flags and texts of one progress dialog and one modal dialog. Each Enable method sets
 * the text before raising its flag.
 */
using UnityEngine;

/// <summary>
/// Keeps the progress dialog and the modal dialog that are shown.
/// </summary>
public class GUIDialogs : MonoBehaviour
{
	private static GUIDialogs singleton;
	
	public bool ShowProgressDialog;
	public string progressText = string.Empty;
	
	public bool ShowModalDialog;
	public string modalTitle = string.Empty;
	public string modalText = string.Empty;
	
	public static GUIDialogs Singleton
	{
		get
		{
			// Created on first access and kept across scene loads, so every caller shares one
			// instance.
			if(singleton == null)
			{
				GameObject go = new GameObject("GUIDialogs");
				singleton = go.AddComponent<GUIDialogs>();
				DontDestroyOnLoad(go);
			}
			return singleton;
		}
	}
	
	public void EnableProgressDialog(string text)
	{
		progressText = text;
		ShowProgressDialog = true;
	}
	
	public void EnableModalDialog(string title, string text)
	{
		modalTitle = title;
		modalText = text;
		ShowModalDialog = true;
	}
}
