/*
 * Drives the News banner through a LocalServer that serves its info text and picture. Each test
 * checks some of the header and body text, the new-item notice, the link a click opens, dialogs
 * and the banner's slide. StartNews builds the component inactive, wires its fields and activates
 * it; tests then step frames with Until until the download lands. The platform and screen size
 * choose which bannerinfo file is fetched, so each test serves the name its setup asks for.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class NewsTests : SceneTest
{
	const string Banner = "/files/banner/";
	const string LongBody = "Our newest level pack brings twenty hard levels and a new truck to the game";
	static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 0, 0, 0, 1, 0 };

	// News by default on a 16:9 iPhone that is not one of the fixed screen classes.
	static News StartNews(RuntimePlatform platform = RuntimePlatform.IPhonePlayer, int width = 1334, int height = 750)
	{
		Engine.SetPlatform(platform);
		Engine.SetScreen(width, height);
		GameObject go = Inactive("News");
		News news = go.AddComponent<News>();
		news.newsTab = go.AddComponent<Renderer>();
		// One Renderer stands in for the tab, its glow and the news text.
		news.newsTabGlow = news.newsText = news.newsTab;
		news.newItemNotification = new GameObject("Notice").AddComponent<Renderer>();
		news.headerText = Add<TextMesh>("Header");
		news.bodyText = Add<TextMesh>("Body");
		news.bannerPlane = new GameObject("BannerPlane");
		// The banner plane starts hidden so a test can wait for it to turn on once the picture has
		// loaded.
		news.bannerPlane.AddComponent<Renderer>().enabled = false;
		news.upPositioniPhone5 = 5;
		news.upPositioniPadStandalone = 6;
		go.SetActiveRecursively(true);
		// Switched off after activation, so any later enabling of the notice comes from the loaded
		// news.
		news.newItemNotification.enabled = false;
		return news;
	}

	[Fact]
	public void FourLinesFillTheBannerAndRaiseTheNewItemNotice()
	{
		using (new LocalServer().With(Banner + "bannerinfoIPAD.txt", "New levels\n" + LongBody + "\nhttp://news.example/levels\n7")
			.With(Banner + "bannerIPAD.png", Png))
		{
			PlayerPrefs.SetInt("lastNewsSeen", 6);
			// A 2048x1536 iPhone screen makes News fetch the IPAD files, and the stored seen
			// number 6 is below the served 7.
			News news = StartNews(RuntimePlatform.IPhonePlayer, 2048, 1536);
			Until(() => news.headerText.text != "");
			Assert.Equal("New levels", news.headerText.text);
			// The body is wrapped with a break after "hard ", and that first line keeps its
			// trailing space.
			Assert.Equal("Our newest level pack brings twenty hard \nlevels and a new truck to the game", news.bodyText.text);
			Assert.True(news.newItemNotification.enabled);
			// Seeing news number 7 raises the notice and stores 7 as the last seen.
			Assert.Equal(7, PlayerPrefs.GetInt("lastNewsSeen"));

			news.BannerClick();
			Assert.Equal(new[] { "http://news.example/levels" }, Engine.openedURLs);
			Assert.False(GUIDialogs.Singleton.ShowModalDialog);

			news.ToggleBanner();
			Until(() => news.bannerPlane.renderer.enabled);
			Assert.Equal(512, news.bannerPlane.renderer.material.mainTexture.width);
			Frames(50);
			// After 50 frames the slide has settled on upPositioniPadStandalone, 6, checked to
			// three decimal places.
			Assert.Equal(6, news.transform.position.y, 3);
			Assert.False(news.newItemNotification.enabled);
		}
	}

	[Fact]
	public void OnStandaloneTheBannerLinkSaysItOpensInTheBrowser()
	{
		using (new LocalServer().With(Banner + "bannerinfoSTANDALONE.txt", "Header\nBody\nhttp://news.example/pc\n1"))
		{
			News news = StartNews(RuntimePlatform.LinuxPlayer);
			Until(() => news.headerText.text == "Header");
			news.BannerClick();
			Assert.True(GUIDialogs.Singleton.ShowModalDialog);
			Assert.Equal(new[] { "http://news.example/pc" }, Engine.openedURLs);
		}
	}

	[Fact]
	public void NewsAlreadySeenRaisesNoNotice()
	{
		using (new LocalServer().With(Banner + "bannerinfoIPHONE.txt", "Header\nBody\nhttp://news.example/\n3"))
		{
			PlayerPrefs.SetInt("lastNewsSeen", 3);
			News news = StartNews();
			Until(() => news.headerText.text != "");
			Assert.False(news.newItemNotification.enabled);
		}
	}

	[Fact]
	public void AWrongNumberOfLinesLeavesTheBannerEmpty()
	{
		// Only three lines are served, one short of the four the other tests use, so the header
		// stays empty and no URL is kept.
		using (new LocalServer().With(Banner + "bannerinfoIPHONE.txt", "Header\nBody\nhttp://news.example/"))
		{
			StringWriter log = CaptureOutput();
			News news = StartNews();
			Until(() => log.ToString().Contains("bad number of lines"));
			Assert.Equal("", news.headerText.text);
			news.BannerClick();
			Assert.Contains("URL hasnt been loaded!", log.ToString());
			Assert.Empty(Engine.openedURLs);
		}
	}

	[Fact]
	public void AMissingBannerPictureShowsNetworkError()
	{
		// No picture is served, so the server answers its path with 404.
		using (new LocalServer().With(Banner + "bannerinfoIPHONE.txt", "Header\nBody\nhttp://news.example/\n1"))
		{
			News news = StartNews();
			Until(() => news.headerText.text == "Header");
			news.ToggleBanner();
			Until(() => news.headerText.text == "Network Error");
			Assert.False(news.bannerPlane.renderer.enabled);
		}
	}
}
