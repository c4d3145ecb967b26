using UnityEngine;

public static class Utilities
{
	/// <summary>
	/// True while a level editor is loaded.
	/// </summary>
	public static bool IsLevelEditor
	{
		get { return LevelEditor.singleton != null; }
	}
	
	/// <summary>
	/// On Standalone the page leaves the game for the browser, so a dialog says so first.
	/// </summary>
	public static void OpenURLWithModalDialogOnStandalone(string url)
	{
		if(Platforms.platform == Platform.Standalone) {
			GUIDialogs.Singleton.EnableModalDialog("Opening page", "The page opens in your browser:\n" + url);
		}
		Application.OpenURL(url);
	}
}
