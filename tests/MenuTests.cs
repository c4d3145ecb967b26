/*
 * Checks a set of small menu components, mostly by setting PlayerPrefs or platform details and
 * stepping the engine. SupporterBadge and the Everyplay bubble and button decide what shows or
 * survives from stored flags, and RemoveOnSlow from platform and memory. BoundsResizer,
 * ScaleAllGUIElements and VolumeSlider are checked through the places, scales and values they set.
 * LegalTimer, RotateUserProfile and the level portal tutorial are checked through their text,
 * turning and recorded flag.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void SupporterBadgeShowsTheHighestSupporterLevel()
	{
		GameObject go = new GameObject("Badge");
		go.AddComponent<Renderer>();
		GameObject ribbon = new GameObject("Ribbon");
		ribbon.transform.parent = go.transform;
		ribbon.AddComponent<Renderer>();
		SupporterBadge badge = go.AddComponent<SupporterBadge>();
		badge.bronzeMat = new Material();
		badge.silverMat = new Material();
		badge.goldMat = new Material();
		Engine.Step();
		// With no supporter flag the badge and ribbon stay hidden.
		Assert.False(go.renderer.enabled);
		Assert.False(ribbon.renderer.enabled);

		PlayerPrefs.SetInt("indieSupporter", 1);
		badge.RefreshBadge();
		Assert.True(ribbon.renderer.enabled);
		Assert.Same(badge.bronzeMat, go.renderer.material);
		// Hardcore gives gold, and adding solid afterwards keeps gold, so the highest level wins
		// whatever order the flags are set in.
		PlayerPrefs.SetInt("hardcoreSupporter", 1);
		badge.RefreshBadge();
		Assert.Same(badge.goldMat, go.renderer.material);
		PlayerPrefs.SetInt("solidSupporter", 1);
		badge.RefreshBadge();
		Assert.Same(badge.goldMat, go.renderer.material);
	}

	[Fact]
	public void TheBubbleWaitsForTheTutorialShowsOnceAndLetsTheMenuButtonStay()
	{
		GameObject go = new GameObject("Bubble");
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		EveryplayBubble bubble = go.AddComponent<EveryplayBubble>();
		bubble.textRenderer = Add<Renderer>("BubbleText");
		// Before tutorialCompleted is set the bubble, its collider and its text stay hidden; after
		// it they show and hasSeenEveryplay is stored.
		bubble.CheckForBubble();
		Assert.False(go.renderer.enabled || go.GetComponent<Collider>().enabled || bubble.textRenderer.enabled);

		PlayerPrefs.SetInt("tutorialCompleted", 1);
		bubble.CheckForBubble();
		Assert.True(go.renderer.enabled && go.GetComponent<Collider>().enabled && bubble.textRenderer.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenEveryplay"));
		// A check after the bubble has been seen destroys it on the next step, while a newly added
		// menu button survives.
		bubble.CheckForBubble();
		Engine.Step();
		Assert.True(bubble == null);

		EveryplayMainMenuButton button = Add<EveryplayMainMenuButton>("Everyplay");
		Engine.Step();
		Assert.True(button != null);
	}

	[Theory]
	[InlineData(false, 0, false)]
	[InlineData(true, 1, true)]
	[InlineData(true, 0, false)]
	public void TheMenuButtonStaysOnlyOnceTheBubbleWasSeen(bool seen, int recording, bool stays)
	{
		// Only a seen bubble together with everyplayActive at 1 keeps the button; an unseen bubble
		// or a zero value removes it.
		PlayerPrefs.SetInt("hasSeenEveryplay", seen ? 1 : 0);
		PlayerPrefs.SetInt("everyplayActive", recording);
		GameObject go = Inactive("ViewReplay");
		go.AddComponent<EveryplayMainMenuButton>().shouldDestroyIfEveryplayIsDisabled = true;
		go.SetActiveRecursively(true);
		Engine.Step();
		Assert.Equal(stays, go != null);
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, 2048, true)]
	[InlineData(RuntimePlatform.IPhonePlayer, 512, false)]
	[InlineData(RuntimePlatform.Android, 2048, false)]
	public void RemoveOnSlowKeepsOnlyOnIOSThatIsNotSlow(RuntimePlatform platform, int memory, bool survives)
	{
		Engine.SetPlatform(platform);
		// Only an iPhone with 2048 of memory keeps the effect; 512 on an iPhone, or any Android,
		// removes it.
		Engine.SetDevice("phone", memory);
		GameObject go = new GameObject("Effect");
		go.AddComponent<RemoveOnSlow>();
		Engine.Step();
		Assert.Equal(survives, go != null);
	}

	[Fact]
	public void BoundsResizerSwitchesPlaceAndScaleOnlyOnAChange()
	{
		BoundsResizer resizer = Add<BoundsResizer>("Panel");
		resizer.smallerLocalPos = new Vector3(1, 2, 0);
		resizer.smallerLocalScale = new Vector3(0.5f, 0.5f, 1);
		resizer.normalLocalPos = Vector3.zero;
		resizer.normalLocalScale = Vector3.one;
		// The resizer starts at normal size, so switching to normal reports no change, and each
		// call returns true only when the size actually changes.
		Assert.False(resizer.SwitchSizes(false));
		Assert.True(resizer.SwitchSizes(true));
		Assert.Equal(new Vector3(1, 2, 0), resizer.transform.localPosition);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), resizer.transform.localScale);
		Assert.False(resizer.SwitchSizes(true));
		Assert.True(resizer.SwitchSizes(false));
		Assert.Equal(Vector3.one, resizer.transform.localScale);
	}

	/// <summary>
	/// Fields are set while the object is inactive, so the scaler starts with them;
	/// defaultResolution is the size the GUI was laid out for.
	/// </summary>
	static ScaleAllGUIElements Scaler(bool wait, params GameObject[] itemsToActivate)
	{
		GameObject go = Inactive("Scaler");
		ScaleAllGUIElements scaler = go.AddComponent<ScaleAllGUIElements>();
		scaler.defaultResolution = new Vector2(2048, 1536);
		scaler.waitBeforeScale = wait;
		scaler.waitTime = 1;
		scaler.itemsToActivate = itemsToActivate;
		go.SetActiveRecursively(true);
		return scaler;
	}

	[Fact]
	public void GUITexturesScaleFromTheDefaultResolution()
	{
		GUITexture texture = Add<GUITexture>("Button");
		texture.pixelInset = new Rect(10, 20, 100, 50);
		// The screen here is 1024 by 768, half of 2048 by 1536, so the inset (10, 20, 100, 50)
		// scales to (5, 10, 50, 25).
		Scaler(false);
		Assert.Equal(new Rect(5, 10, 50, 25).ToString(), texture.pixelInset.ToString());
	}

	[Fact]
	public void AfterTheWaitListedObjectsAreScaledWhileSwitchedOn()
	{
		GameObject menu = Inactive("HiddenMenu");
		GUITexture hidden = menu.AddComponent<GUITexture>();
		hidden.pixelInset = new Rect(0, 0, 200, 100);
		Scaler(true, menu);
		// After ten frames, within the one-second wait, the hidden menu is unscaled; after sixty
		// it is at half size and switched off again.
		Frames(10);
		Assert.Equal(200, hidden.pixelInset.width);
		Frames(50);
		Assert.Equal(new Rect(0, 0, 100, 50).ToString(), hidden.pixelInset.ToString());
		Assert.False(menu.activeSelf);
	}

	[Fact]
	public void DraggingTheVolumeSliderSetsTheVolumeWithinItsBounds()
	{
		PlayerPrefs.SetFloat("SoundVolumeValue", 0.8f);
		Camera camera = Add<Camera>("Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		GameObject go = Inactive("Volume");
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
		VolumeSlider slider = go.AddComponent<VolumeSlider>();
		slider.MainCamera = camera;
		slider.Size = 1;
		slider.Slider = Inactive("Knob", go.transform).transform;
		go.SetActiveRecursively(true);
		float handed = -1;
		slider.VolumeSetCallback += v => handed = v;
		Engine.Step();
		// A stored volume of 0.8 with Size 1 puts the knob at 0.8 - 0.5 = 0.3.
		Assert.Equal(0.3f, slider.Slider.localPosition.x, 3);

		// Screen x of a world x on the box's front face, 9.5 in front of the camera.
		Func<float, Vector3> screen = x => new Vector3(512 * (1 + x / ((float)Math.Tan(Math.PI / 6) * 9.5f * 4 / 3)), 384, 0);
		// The knob moves while dragging, but VolumeSetCallback fires only on release, when it
		// hands over the final volume, 1.
		Engine.SetMouse(screen(0), true);
		Engine.Step();
		Engine.SetMouse(screen(0.4f), true);
		Engine.Step();
		Assert.Equal(0.2f, slider.Slider.localPosition.x, 2);
		Engine.SetMouse(screen(0.95f), true);
		Engine.Step();
		Assert.Equal(0.4375f, slider.Slider.localPosition.x, 3);
		Assert.Equal(-1, handed);
		Engine.SetMouse(screen(0.95f), false);
		Engine.Step();
		Assert.Equal(1, handed);
	}

	[Fact]
	public void LegalTimerCountsDownOrAnimates()
	{
		TextMesh countdown = Add<TextMesh>("Countdown");
		countdown.gameObject.AddComponent<LegalTimer>();
		GameObject go = Inactive("Dots");
		TextMesh dots = go.AddComponent<TextMesh>();
		go.AddComponent<LegalTimer>().elipses = true;
		go.SetActiveRecursively(true);
		Engine.Step();
		// MyToString shows a TimeSpan as years, months, days, hours, minutes and seconds over two
		// lines; the dots text grows by one dot after 26 frames and is back to one after 52 more.
		Assert.Matches(@"^\d+ Years, \d+ Months, \d+ Days, \n\d+ Hours, \d+ Minutes, \d+ Seconds$", countdown.text);
		Assert.Equal("0 Years, 0 Months, 2 Days, \n23 Hours, 0 Minutes, 0 Seconds", countdown.GetComponent<LegalTimer>().MyToString(new System.TimeSpan(2, 23, 0, 0)));
		Assert.Equal("Immigrating.", dots.text);
		Frames(26);
		Assert.Equal("Immigrating..", dots.text);
		Frames(52);
		Assert.Equal("Immigrating.", dots.text);
	}

	[Fact]
	public void TheProfileTurnsSixtyDegreesASecond()
	{
		RotateUserProfile profile = Add<RotateUserProfile>("Profile");
		// Thirty degrees after 25 frames at sixty a second means 25 frames span half a second.
		Frames(25);
		Assert.Equal(30, profile.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void TheLevelPortalTutorialRecordsThatItWasShown()
	{
		LevelSelect select = Add<LevelSelect>("LevelSelect");
		// The flag stays false until the tutorial starts, which stores it in PlayerPrefs and sets
		// it on LevelSelect.
		Assert.False(select.levelPortalTutorialShown);
		Add<LevelPortal_Tutorial>("PortalTutorial");
		Engine.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("levelPortalTutorialShown"));
		Assert.True(select.levelPortalTutorialShown);
	}
}
