/*
 * Runs a slide-up news banner. On wake it hides the news tab, picks per-platform text and image
 * file names, and downloads a four-line news file whose header and body fill two TextMeshes.
 * ToggleBanner and MoveBanner tween the banner between its starting height and a
 * platform-dependent up height. Raising it downloads the banner image; lowering it unloads that
 * image half a second later and clears both downloads, so the next raise fetches them again. A
 * counter stored in PlayerPrefs decides whether the new-item notification lights up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class News : MonoBehaviour
{
	public GameObject bannerPlane;
	public TextMesh headerText;
	public TextMesh bodyText;
	
	public float upPosition;
	public float upPositioniPadStandalone;
	public float upPositioniPhone5;
	
	private string fetchUrl = "http://news.example/files/banner/";
	private string fetchUrlPng = string.Empty;
	private string fetchUrlTxt = string.Empty;
	
	/// <summary>
	/// Link opened by BannerClick, taken from the third line of the news file; it stays empty until
	/// that file has been parsed.
	/// </summary>
	private string urlText = string.Empty;
	
	public Renderer newItemNotification;
	
	public Renderer newsTab;
	public Renderer newsTabGlow;
	public Renderer newsText;
	
	internal bool isOpen;
	
	private GameObject bannerParent;
	private float downPosition;
	/// <summary>
	/// True from the start of a raise until UnloadBannerAndNews finishes, and it blocks a second
	/// raise.
	/// </summary>
	private bool bannerPopped;
	
	private WWW www;
	private WWW bannerwww;
	
	private void Awake()
	{
		this.newsTab.enabled = false;
		this.newsTabGlow.enabled = false;
		this.newsText.enabled = false;
		
		// Resting height, used by MoveBanner as the lowered target.
		this.downPosition = this.transform.localPosition.y;
		
		this.bannerParent = this.gameObject;
		
		this.DeterminePlatform();
		
		base.StartCoroutine(this.CheckForNewNews());
	}
	
	private void DeterminePlatform()
	{
		// Each group sets a matching text and image file name; a platform that matches none leaves
		// both empty and is only logged.
		if (Platforms.platform == Platform.Standalone || Platforms.platform == Platform.Windows || Platforms.platform == Platform.Mac)
		{
			this.fetchUrlTxt = "bannerinfoSTANDALONE.txt";
			this.fetchUrlPng = "bannerSTANDALONE.png";
		}
		else if (Platforms.platform == Platform.iOS || Platforms.platform == Platform.iPhone4 || 
		         Platforms.platform == Platform.iPhone5 || Platforms.platform == Platform.iTunes ||
		         Platforms.platform == Platform.Android ||  Platforms.platform == Platform.Nook ||
		         Platforms.platform == Platform.Mobile || Platforms.platform == Platform.MobileRetina ||
		         Platforms.platform == Platform.MobileSixteenByNine || Platforms.platform == Platform.AndroidNormal )
		{
			this.fetchUrlTxt = "bannerinfoIPHONE.txt";
			this.fetchUrlPng = "bannerIPHONE.png";
		}
		else if (Platforms.platform == Platform.iPad || Platforms.platform == Platform.iOSHD ||
		         Platforms.platform == Platform.TabletFourByThree || Platforms.platform == Platform.TabletSixteenByTen)
		{
			this.fetchUrlTxt = "bannerinfoIPAD.txt";
			this.fetchUrlPng = "bannerIPAD.png";
		}
		else
		{
			Debug.LogError("Bad platform for news retrieval");
		}
	}
	
	private IEnumerator CheckForNewNews () 
	{
		this.www = new WWW(fetchUrl + this.fetchUrlTxt);
		
		yield return this.www;	
		
		if (this.www != null && string.IsNullOrEmpty(this.www.error) && this.www.isDone) 
		{
			// The tab renderers become visible only after the text file arrives without error.
			this.newsTab.enabled = true;
			this.newsTabGlow.enabled = true;
			this.newsText.enabled = true;
			
			this.DisplayNewsText (this.www.text);
		} 
		else if (this.www != null && this.www.isDone) 
		{
			Debug.Log("Network error: " + www.error);
		} 
		else if (this.www != null && !this.www.isDone) 
		{
			Debug.Log("WWW wasnt done");
		} 
		else 
		{		
			Debug.Log("WWW was null");
		}
	}
	
	private void DisplayNewsText (string newsText)
	{
		if (newsText == string.Empty)
		{
			print("bad content");
			return;
		}
		
		// Splits on line feeds only, so the file must hold exactly four lines; a final line break
		// adds a fifth, empty entry and the file is rejected.
		string[] splits = newsText.Split(new string[]{ "\n" }, StringSplitOptions.None);

		if (splits.Length != 4)
		{
			print("input file has a bad number of lines");
			return;
		}
		
		this.headerText.text = LineBreak(splits[0], 47);
		this.bodyText.text = LineBreak(splits[1], 47);
		this.urlText = splits[2];
		// The fourth line must parse as an integer; a value above the stored one shows the
		// notification and becomes the new stored value, so each item is flagged once.
		int lastSeen = int.Parse(splits[3]);
			
		if (PlayerPrefs.GetInt("lastNewsSeen") < lastSeen)
		{
			newItemNotification.enabled = true;
			PlayerPrefs.SetInt("lastNewsSeen", lastSeen);
		}
	}
	
	public void BannerClick ()
	{
		if(this.urlText != string.Empty)
		{
			Utilities.OpenURLWithModalDialogOnStandalone(this.urlText);
		}
		else
		{
			print("URL hasnt been loaded!");
		}
	}
	
	public void ToggleBanner()
	{
		this.isOpen = !this.isOpen;
		
		// The direction follows bannerPopped; isOpen is toggled only here.
		this.MoveBanner(!this.bannerPopped);
	}
	
	public void MoveBanner(bool up)
	{
		if(!up && this.bannerPopped)
		{
			iTween.MoveTo(this.bannerParent, iTween.Hash("y", downPosition, "time", .6f, "transition", "easeOutQuad"));
			
			// The unload runs only when an image download was started, and that unload is what
			// resets bannerwww, www and bannerPopped.
			if(this.bannerwww != null)
				base.StartCoroutine(this.UnloadBannerAndNews());
		}
		else if (up && !this.bannerPopped)
		{
			this.bannerPopped = true;
			// The iPad and standalone file names take the larger-screen height; the tall-aspect
			// mobile checks below override either value.
			float upPos = (this.fetchUrlPng == "bannerIPAD.png" || this.fetchUrlPng == "bannerSTANDALONE.png") ? this.upPositioniPadStandalone : this.upPosition;
			if (Platforms.platform == Platform.iPhone5 || Platforms.IsMobileSixteenByNine || Platforms.IsMobileFiveByThree || Platforms.IsMobileSeventeenByTen || Platforms.IsMobileSixteenByTen)
				upPos = this.upPositioniPhone5;
			
			iTween.MoveTo(this.bannerParent, iTween.Hash("y", upPos, "time", .6f, "transition", "easeOutQuad"));
			
			if(this.bannerwww == null)
				base.StartCoroutine(this.LoadBannerImage());
			
			// UnloadBannerAndNews nulls www, so each raise after a lowering fetches the news text
			// again.
			if(this.www == null)
				base.StartCoroutine(this.CheckForNewNews());
		}
	}
	
	private IEnumerator LoadBannerImage()
	{
		string pngUrl = fetchUrl + this.fetchUrlPng;
		print(pngUrl);
		
		Debug.Log("Loading banner...");
		
		// Skips the download while the plane already shows a texture.
		if(!this.bannerPlane.renderer.enabled)
		{
			this.bannerwww = new WWW(pngUrl);
			
			yield return this.bannerwww;	
			
			if (this.bannerwww != null && string.IsNullOrEmpty(this.bannerwww.error) && this.bannerwww.isDone) 
			{
				this.bannerPlane.renderer.material.mainTexture = this.bannerwww.texture;
				this.bannerPlane.renderer.enabled = true;
				
				// The notification stays lit for 0.8 seconds after the image appears, then is
				// hidden.
				yield return new WaitForSeconds(0.8f);
				this.newItemNotification.enabled = false;
			} 
			else if (this.bannerwww != null && this.bannerwww.isDone) 
			{
				Debug.Log("Network error: " + this.bannerwww.error);
				headerText.text = "Network Error";
				bodyText.text = "The server couldn't be reached!\nCheck back later.";
			} 
			else if (this.bannerwww != null && !this.bannerwww.isDone) 
			{
				Debug.Log("WWW wasnt done");
			} 
			else 
			{		
				Debug.Log("WWW was null");
			}
		}
	}
	
	private IEnumerator UnloadBannerAndNews()
	{
		// Waits 0.5 seconds, inside the 0.6-second lowering tween, before it hides the plane and
		// destroys the downloaded texture.
		yield return new WaitForSeconds(0.5f);
		
		if(this.bannerPlane.renderer.enabled)
			Destroy(this.bannerPlane.renderer.material.mainTexture);
		this.bannerPlane.renderer.enabled = false;
		this.bannerwww = null;
		this.www = null;
		this.bannerPopped = false;
	}
	
	IEnumerator WaitForWWW(WWW www, float timeout){
		float requestTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - requestTime < timeout)
		{
			if(www.isDone)
			{
				yield return true;
			}
			yield return null;
		}
	}
	
	private string LineBreak(string inp, int maxLength)
	{
		string finalString = string.Empty;
		string remainingString = inp;

	    // Strings of up to maxLength + 2 characters are returned unchanged, so 48 or 49 characters
	    // at a limit of 47 stay on one line.
	    if (remainingString.Length > (maxLength + 2))
	    {
			while (remainingString.Length > maxLength)
	        {
	            string initialSubstring = remainingString.Substring(0, maxLength);
				// Breaks after the last space within the first maxLength characters and keeps that
				// space at the line end; with no space, the word is cut at maxLength. For 60
				// characters with a space at index 40, the first line holds 41 characters and the
				// remaining 19 follow a newline.
				int lastWordStart = initialSubstring.LastIndexOf(" ")+1;
				if (lastWordStart == 0)
					lastWordStart = maxLength;
	            string finalSubstring = remainingString.Substring(0, lastWordStart);

				finalString += finalSubstring;

				remainingString = remainingString.Substring(lastWordStart, (remainingString.Length - lastWordStart));

				if (remainingString.Length <= maxLength)
				{
					finalString += '\n' + remainingString;
				}
				else
				{
					finalString += '\n';
				}
	        }
			
			return finalString;
	    }
		
		return remainingString;
	}
}
