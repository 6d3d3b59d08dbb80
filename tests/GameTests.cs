using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time, each on a newly built scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Clearing roots stops scenes from earlier tests from ticking. PlayerPrefs and systemLanguage
	/// read both environment variables again on every call, so setting them here is enough.
	/// </summary>
	static GameObject Launch(string prefs, string lang = "en_US.UTF-8")
	{
		EngineHost.roots.Clear();
		Application.quitRequested = false;
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("LANG", lang);
		GameObject root = Scene.Build();
		EngineHost.Load(root);
		return root;
	}

	/// <summary>
	/// A first start, run past its intro to the menu.
	/// </summary>
	static GameObject Menu()
	{
		// GetTempFileName makes an empty file, which PlayerPrefs reads as having no keys, so this
		// is a first start with an English LANG.
		GameObject root = Launch(Path.GetTempFileName());
		EngineHost.Run(3.2f);
		return root;
	}

	/// <summary>
	/// Searches depth-first and case-sensitively, inactive objects included, and returns the first
	/// match. Copies are named with "(Clone)", so they never shadow their template.
	/// </summary>
	static GameObject Find(GameObject go, string name)
	{
		if (go.name == name)
			return go;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject found = Find(go.transform.GetChild(i).gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	static void Click(GameObject root, string name)
	{
		Assert.True(Scene.Click(Find(root, name)), name);
	}

	static string Sprite(Component c)
	{
		return c.GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void StartShowsTheIntroThenTheMenuWithMusicAndSavesTheFirstSettings()
	{
		GameObject root = Launch(Path.GetTempFileName(), "ko_KR.UTF-8");
		AudioSource music = root.GetComponent<AudioSource>();
		Assert.True(Find(root, "intro").activeSelf);
		// No frame has run yet, so the music isn't playing and the UI is still hidden.
		Assert.False(music.isPlaying);
		Assert.False(Find(root, "ui").activeSelf);

		EngineHost.Run(3.2f);
		Assert.True(music.isPlaying);
		Assert.True(Find(root, "menu").activeInHierarchy);
		Assert.True(Find(root, "bg").activeSelf && Find(root, "frame").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.False(Find(root, "etitle").activeSelf);
	}

	[Fact]
	public void SoundIsSwitchedSavedAndReadByTheNextStart()
	{
		GameObject root = Menu();
		Click(root, "Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Assert.True(root.GetComponent<AudioSource>().mute);
		Assert.Equal("esoundon_p", Sprite(Find(root, "Sound").transform));
		// The picker's buttons, hidden when the sound was switched, are silent too.
		Click(root, "Start");
		Assert.Equal(0f, Find(root, "4 cards").GetComponent<UIButtonSound>().volume);

		// The environment variable still names the file the first start wrote to, so this second
		// start reads sound 0 from it.
		root = Launch(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
		EngineHost.Run(3.2f);
		Assert.True(root.GetComponent<AudioSource>().mute);
		Assert.Equal("esoundon_p", Sprite(Find(root, "Sound").transform));
		Click(root, "Sound");
		Assert.False(root.GetComponent<AudioSource>().mute);
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
	}

	[Fact]
	public void LanguageIsSavedAndSwapsTheButtonsAndTheTitle()
	{
		GameObject root = Menu();
		Assert.Equal(1, PlayerPrefs.GetInt("language"));
		Assert.True(Find(root, "etitle").activeSelf);
		Click(root, "Language");
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.Equal("start_p", Sprite(Find(root, "Start").transform));
		Assert.Equal("card_p", Sprite(Find(root, "Cards").transform));
		Assert.Equal("english_p", Sprite(Find(root, "Language").transform));
		Assert.True(Find(root, "title").activeSelf);
		Assert.False(Find(root, "etitle").activeSelf);
	}

	[Fact]
	public void StartOpensThePickerWithItsFadeIn()
	{
		GameObject root = Menu();
		Click(root, "Start");
		UISprite picker = Find(root, "picker").GetComponent<UISprite>();
		Assert.True(picker.gameObject.activeInHierarchy);
		Assert.False(Find(root, "menu").activeSelf);
		// Only the click's one frame has passed, so the fade has barely begun. The 0.6 seconds
		// that follow outlast its 0.5-second duration.
		Assert.True(picker.alpha < 0.1f);
		EngineHost.Run(0.6f);
		Assert.Equal(1f, picker.alpha);
	}

	[Fact]
	public void APickerButtonDealsThatManyCardsAndBackSlidesToTheMenu()
	{
		GameObject root = Menu();
		Transform view = Find(root, "manager").transform;
		Click(root, "Start");
		Click(root, "8 cards");
		Transform grid = Find(root, "card grid").transform;
		// Only active children count, because the grid can keep hidden cards left over from a
		// larger deal.
		int[] pictures = Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<CardItem>().nData).ToArray();
		Assert.Equal(8, pictures.Length);
		Assert.All(pictures.GroupBy(p => p), pair => Assert.Equal(2, pair.Count()));
		EngineHost.Run(1.5f);
		Assert.Equal(728f, view.localPosition.y);

		Click(root, "Back");
		EngineHost.Run(1.5f);
		Assert.Equal(0f, view.localPosition.y);
		Assert.True(Find(root, "menu").activeInHierarchy);
		Assert.False(Find(root, "stage").activeSelf);
	}

	[Fact]
	public void CreditsOpenAndCloseAndQuitAsksFirst()
	{
		GameObject root = Menu();
		Click(root, "Credit");
		Assert.True(Find(root, "credit").activeSelf);
		Assert.False(Find(root, "menu").activeSelf);
		Click(root, "CreditClose");
		Assert.False(Find(root, "credit").activeSelf);

		Click(root, "Quit");
		Assert.Equal("epopquit", Sprite(Find(root, "quit").transform));
		Assert.Equal("eyes_p", Sprite(Find(root, "Yes").transform));
		Click(root, "No");
		Assert.False(Find(root, "quit").activeSelf);
		Assert.False(Application.quitRequested);
		Click(root, "Quit");
		Click(root, "Yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void ARoundClosesAMissKeepsPairsAndEndsOnTheBanner()
	{
		GameObject root = Menu();
		Click(root, "Start");
		Click(root, "4 cards");
		Transform grid = Find(root, "card grid").transform;
		// Four cards make two pairs, so a, a2, b and b2 below are the four different cards.
		CardItem[] cards = Enumerable.Range(0, 4).Select(i => grid.GetChild(i).GetComponent<CardItem>()).ToArray();
		CardItem a = cards[0];
		CardItem a2 = cards.First(c => c != a && c.nData == a.nData);
		CardItem b = cards.First(c => c.nData != a.nData);
		CardItem b2 = cards.First(c => c != b && c.nData == b.nData);

		Scene.Click(a.gameObject);
		Scene.Click(b.gameObject);
		Assert.Equal(b.nData.ToString(), Sprite(b));
		// One second outlasts the 0.5-second wait in CardItem.CloseCard, so both cards of the miss
		// are face down again.
		EngineHost.Run(1f);
		Assert.All(cards, c => Assert.Equal("back", Sprite(c)));

		// A second click on a face-up card must not pair it with itself.
		Scene.Click(a.gameObject);
		Scene.Click(a.gameObject);
		Scene.Click(a2.gameObject);
		Scene.Click(b.gameObject);
		Assert.False(Find(root, "efinished").activeSelf);
		Scene.Click(b2.gameObject);
		EngineHost.Run(1f);
		Assert.All(cards, c => Assert.Equal(c.nData.ToString(), Sprite(c)));
		Assert.True(Find(root, "efinished").activeSelf);
		Assert.False(Find(root, "finished").activeSelf);

		Click(root, "Reset");
		Assert.False(Find(root, "efinished").activeSelf);
		Assert.All(cards, c => Assert.Equal("back", Sprite(c)));

		// A new deal while a miss waits to close: the next card turned stays up.
		b = cards.First(c => c.nData != cards[0].nData);
		Scene.Click(cards[0].gameObject);
		Scene.Click(b.gameObject);
		// If the close still pending from the miss outlived this deal, it would turn b face down
		// again shortly after the click below.
		Click(root, "Reset");
		Scene.Click(b.gameObject);
		EngineHost.Run(1f);
		Assert.Equal(b.nData.ToString(), Sprite(b));
	}

	[Fact]
	public void TheBookShowsEveryPictureAndReusesItsItems()
	{
		GameObject root = Menu();
		Click(root, "Cards");
		Transform grid = Find(root, "book grid").transform;
		Assert.False(Find(root, "panel").activeSelf);
		Assert.Equal(26, grid.childCount);
		for (int i = 0; i < 26; i++)
			Assert.Equal(i.ToString(), Sprite(grid.GetChild(i)));
		// Picture 8 opens the second row of seven: 8 / 7 = 1, times the 100-high cell, gives -100.
		Assert.Equal(-100f, grid.GetChild(8).localPosition.y);

		Click(root, "BookBack");
		Assert.False(Find(root, "book").activeSelf);
		Assert.True(Find(root, "menu").activeInHierarchy);
		Transform first = grid.GetChild(0);
		Click(root, "Cards");
		Assert.Equal(26, grid.childCount);
		Assert.Same(first, grid.GetChild(0));
	}

	[Fact]
	public void SetGridReusesChildrenHidesTheRestAndClonesOnlyTheShortfall()
	{
		// The scene is built but not loaded, so no Awake or frame runs, and only Util.SetGrid acts
		// on the grid.
		GameObject root = Scene.Build();
		UIGrid grid = Find(root, "card grid").GetComponent<UIGrid>();
		GameObject card = Find(root, "card");
		Util.SetGrid(grid, card, 3);
		Transform first = grid.transform.GetChild(0);
		Util.SetGrid(grid, card, 2);
		Assert.Equal(3, grid.transform.childCount);
		Assert.False(grid.transform.GetChild(2).gameObject.activeSelf);
		// Growing to 4 reuses the three children and adds one copy; the template itself stays
		// inactive.
		Util.SetGrid(grid, card, 4);
		Assert.Equal(4, grid.transform.childCount);
		Assert.Same(first, grid.transform.GetChild(0));
		Assert.True(Enumerable.Range(0, 4).All(i => grid.transform.GetChild(i).gameObject.activeSelf));
		Assert.False(card.activeSelf);

		// Each clone shows its own sprite.
		CardItem a = grid.transform.GetChild(0).GetComponent<CardItem>();
		CardItem b = grid.transform.GetChild(1).GetComponent<CardItem>();
		a.Set(0, 7);
		b.Set(1, 8);
		// SendMessage calls OnClick directly, skipping Scene.Click's check and its frame.
		a.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Assert.Equal("7", Sprite(a));
		Assert.Equal("back", Sprite(b));
		// The template still shows "back", so a's m_sprite points at a's own sprite and not at the
		// template's.
		Assert.Equal("back", Sprite(card.transform));
	}

	/// <summary>
	/// Records what each OnPressed call receives; the tests expect the button's own object.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public List<GameObject> senders = new List<GameObject>();

		void OnPressed(GameObject sender)
		{
			senders.Add(sender);
		}
	}

	/// <summary>
	/// Builds a lone button under a cleared roots list and loads it so that its Awake runs. A null
	/// target leaves m_target null.
	/// </summary>
	static CustomButton Button(Receiver target)
	{
		EngineHost.roots.Clear();
		GameObject go = new GameObject("button");
		CustomButton button = go.AddComponent<CustomButton>();
		button.m_background = go.AddComponent<UISprite>();
		button.m_collider = go.AddComponent<BoxCollider>();
		GameObject label = new GameObject("label");
		label.transform.parent = go.transform;
		button.m_text = label.AddComponent<UILabel>();
		button.m_text.text = "Go";
		button.m_target = target == null ? null : target.gameObject;
		button.m_functionName = "OnPressed";
		EngineHost.Load(go);
		return button;
	}

	[Fact]
	public void AButtonsColliderFollowsItsBackgroundAndPixelPerfectRunsOnce()
	{
		CustomButton button = Button(null);
		button.m_perfectPixel = true;
		button.transform.localScale = new Vector3(120.4f, 40.6f, 1f);
		// After one frame the test expects the scale 120.4 by 40.6 rounded to 120 by 41 as the
		// collider's size, with z 0.
		EngineHost.Frame();
		Assert.Equal(new Vector3(120f, 41f, 0f), button.m_collider.size);
		Assert.False(button.m_perfectPixel);

		button.transform.localScale = new Vector3(80.4f, 30f, 1f);
		// m_perfectPixel is now false, so the collider takes the new scale of 80.4 without
		// rounding.
		EngineHost.Frame();
		Assert.Equal(new Vector3(80.4f, 30f, 0f), button.m_collider.size);
	}

	[Fact]
	public void AButtonSendsItselfOnlyWhileEnabled()
	{
		Receiver target = new GameObject("target").AddComponent<Receiver>();
		CustomButton button = Button(target);
		Assert.True(Scene.Click(button.gameObject));
		Assert.Equal(new[] { button.gameObject }, target.senders);

		button.SetEnable(false);
		Assert.Equal(0.4f, button.m_background.color.r);
		Assert.Equal(0.4f, button.m_text.color.g);
		// Scene.Click refuses the disabled button. The direct SendMessage that follows skips that
		// check, and the single sender left shows that the button ignores it too.
		Assert.False(Scene.Click(button.gameObject));
		button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Assert.Single(target.senders);

		button.SetEnable(true);
		Assert.Equal(Color.white, button.m_text.color);
		Assert.True(Scene.Click(button.gameObject));
		Assert.Equal(2, target.senders.Count);
		Assert.Equal("Go", button.GetText());
		// With no label, GetText returns an empty string instead of failing.
		button.m_text = null;
		Assert.Equal("", button.GetText());
	}
}
