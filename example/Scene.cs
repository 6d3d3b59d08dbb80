// The host's part of the engine for this game, since no scene file exists here: it builds the
// objects as the game's scene holds them, prints what they show, and clicks them as NGUI's input does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's object tree under "Main" and fills the scripts' serialized fields by
/// reflection. Print and Click then let the host see the tree and act on it.
/// </summary>
public static class Scene
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("Main");
		root.AddComponent<AudioSource>();
		Main main = root.AddComponent<Main>();
		// The tween's enabled flag defaults to true, so the fade starts on the first frame. At
		// 1/60 s a frame, 3 seconds is 180 frames, which is why callers run 3.2 seconds to get
		// past the intro.
		TweenAlpha intro = Widget<UITexture>("intro", root).gameObject.AddComponent<TweenAlpha>();
		intro.from = 1f;
		intro.to = 0f;
		intro.duration = 3f;
		GameObject manager = Child("manager", root);
		MainUI ui = Child("ui", manager).AddComponent<MainUI>();
		Stage stage = Child("stage", manager).AddComponent<Stage>();
		// The stage sits 728 below the menu under the same manager. The tests expect the manager
		// at y 728 during a round, which brings the stage to 0, and back at y 0 at the menu.
		stage.transform.localPosition = new Vector3(0f, -728f, 0f);
		Set(main, "m_intro", intro);
		Set(main, "m_bg", Widget<UITexture>("bg", root).gameObject);
		Set(main, "m_frame", Widget<UITexture>("frame", root).gameObject);
		Set(main, "m_managerObj", manager);
		Set(main, "m_main", ui.gameObject);
		Set(main, "m_stage", stage.gameObject);

		GameObject panel = Child("panel", ui.gameObject);
		GameObject menu = Child("menu", panel);
		Set(main, "m_title", Widget<UITexture>("title", menu));
		Set(main, "m_etitle", Widget<UITexture>("etitle", menu));
		// Start, Sound, Language and Cards are stored in MainUI's fields; Quit and Credit below
		// are not, and only send their message.
		Set(ui, "m_startBtn", Button("Start", menu, "start_p", ui, "OnClick_Start"));
		Set(ui, "m_soundBtn", Button("Sound", menu, "soundoff_p", ui, "OnClick_Sounds"));
		Set(ui, "m_languageBtn", Button("Language", menu, "english_p", ui, "OnClick_Language"));
		Set(ui, "m_cardBtn", Button("Cards", menu, "card_p", ui, "OnClick_Cards"));
		Button("Quit", menu, "quit_p", ui, "OnClick_Quit");
		Button("Credit", menu, "credit_p", ui, "OnClick_Credit");

		UISprite picker = Widget<UISprite>("picker", panel, "picker");
		// The fade lasts 0.5 seconds, 30 frames, and its from and to keep their defaults here.
		picker.gameObject.AddComponent<TweenAlpha>().duration = 0.5f;
		// Each count names both the button and the method it calls: 8 gives "8 cards" with sprite
		// "stage8", calling OnClick_8.
		foreach (int count in new[] { 4, 8, 12, 16, 20 })
			Button(count + " cards", picker.gameObject, "stage" + count, ui, "OnClick_" + count);
		UISprite quit = Widget<UISprite>("quit", panel, "popquit");
		Set(ui, "m_quitBg", quit);
		Set(ui, "m_quitYes", Button("Yes", quit.gameObject, "yes_p", ui, "OnClick_QuitYes"));
		Set(ui, "m_quitNo", Button("No", quit.gameObject, "no_p", ui, "OnClick_QuitNo"));
		UISprite credit = Widget<UISprite>("credit", panel, "credit");
		Button("CreditClose", credit.gameObject, "close_p", ui, "OnClick_CreditClose");

		Book book = Child("book", ui.gameObject).AddComponent<Book>();
		// Seven pictures to a row, 100 apart. Picture 8 goes to row 8 / 7 = 1 and column 8 % 7 =
		// 1, so it sits at (100, -100).
		Set(book, "m_grid", Grid("book grid", book.gameObject, 7, 100f, 100f));
		GameObject picture = Widget<UISprite>("picture", book.gameObject).gameObject;
		picture.SetActive(false);
		Set(book, "m_item", picture);
		Button("BookBack", book.gameObject, "backbutton_p", ui, "ShowMenu");
		Set(ui, "m_panel", panel);
		Set(ui, "m_menu", menu);
		Set(ui, "m_stage", picker.gameObject);
		Set(ui, "m_quit", quit.gameObject);
		Set(ui, "m_book", book.gameObject);
		Set(ui, "m_credit", credit.gameObject);

		Set(stage, "m_grid", Grid("card grid", stage.gameObject, 0, 110f, 160f));
		UISprite card = Widget<UISprite>("card", stage.gameObject, "back");
		// The template gets a collider so that its copies can be clicked. It is set inactive
		// below, so it is neither printed nor numbered.
		card.gameObject.AddComponent<BoxCollider>();
		// Instantiate repoints this field in each copy at the copy's own UISprite, because the
		// field points inside the copied object.
		Set(card.gameObject.AddComponent<CardItem>(), "m_sprite", card);
		card.gameObject.SetActive(false);
		Set(stage, "m_item", card.GetComponent<CardItem>());
		Set(stage, "m_reset", Button("Reset", stage.gameObject, "reset_p 1", stage, "Refresh"));
		Set(stage, "m_back", Button("Back", stage.gameObject, "backbutton_p 1", stage, "Back"));
		Set(stage, "m_finished", Widget<UISprite>("finished", stage.gameObject, "finished").gameObject);
		Set(stage, "m_efinished", Widget<UISprite>("efinished", stage.gameObject, "efinished").gameObject);
		return root;
	}

	/// <summary>
	/// Setting parent appends go to the parent's children, so creation order sets both the print
	/// order and the numbering.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// spriteName is set only on a UISprite. A UITexture ignores it.
	/// </summary>
	static T Widget<T>(string name, GameObject parent, string spriteName = null) where T : UIWidget, new()
	{
		T widget = Child(name, parent).AddComponent<T>();
		UISprite sprite = widget as UISprite;
		if (sprite != null)
			sprite.spriteName = spriteName;
		return widget;
	}

	/// <summary>
	/// A CustomButton with its background sprite, a collider and a click sound, that sends function
	/// to target.
	/// </summary>
	static UISprite Button(string name, GameObject parent, string spriteName, Component target, string function)
	{
		UISprite background = Widget<UISprite>(name, parent, spriteName);
		CustomButton button = background.gameObject.AddComponent<CustomButton>();
		button.m_background = background;
		button.m_collider = background.gameObject.AddComponent<BoxCollider>();
		background.gameObject.AddComponent<UIButtonSound>();
		button.m_target = target.gameObject;
		button.m_functionName = function;
		return background;
	}

	static UIGrid Grid(string name, GameObject parent, int maxPerLine, float cellWidth, float cellHeight)
	{
		UIGrid grid = Child(name, parent).AddComponent<UIGrid>();
		grid.maxPerLine = maxPerLine;
		grid.cellWidth = cellWidth;
		grid.cellHeight = cellHeight;
		return grid;
	}

	/// <summary>
	/// Sets a private [SerializeField] field the way the engine does, by reflection.
	/// </summary>
	static void Set(object component, string field, object value)
	{
		// With these flags GetField sees only fields declared on the component's own type. A
		// misspelt name returns null, and SetValue then throws, so the error shows up while the
		// scene is being built.
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
	}

	static bool Clickable(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		// Every parent must be active, not just go, and go must have a Collider that is enabled.
		return go.activeInHierarchy && collider != null && collider.enabled;
	}

	/// <summary>
	/// Sends OnClick to an active object with an enabled collider, then lets one frame pass.
	/// </summary>
	public static bool Click(GameObject go)
	{
		// An object that can't be clicked gets neither the message nor a frame, and the false
		// result lets tests assert that a click landed.
		if (!Clickable(go))
			return false;
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		// The frame lets Update and any due coroutines run, so the next print already shows what
		// the click did.
		EngineHost.Frame();
		return true;
	}

	/// <summary>
	/// Prints the active objects, indented, with what they show; numbers the clickable ones, and
	/// returns them in that order.
	/// </summary>
	public static List<GameObject> Print(GameObject root)
	{
		var clickable = new List<GameObject>();
		Print(root, "", clickable);
		Console.WriteLine("view at y " + root.GetComponent<Main>().managerObj.transform.localPosition.y);
		return clickable;
	}

	static void Print(GameObject go, string indent, List<GameObject> clickable)
	{
		// An inactive object hides its whole subtree from the print and from the numbering, which
		// agrees with Clickable's check on the hierarchy.
		if (!go.activeSelf)
			return;
		string line = indent;
		if (Clickable(go))
		{
			clickable.Add(go);
			// Numbers start at 1 and follow depth-first order, which Program maps back with
			// clickable[number - 1].
			line += "[" + clickable.Count + "] ";
		}
		line += go.name;
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget is UISprite)
			line += ": " + ((UISprite)widget).spriteName;
		// A widget's alpha is shown only when it is below 1, rounded to two places, so 0.4833
		// prints as 0.48.
		if (widget != null && widget.alpha < 1f)
			line += " (alpha " + Math.Round(widget.alpha, 2) + ")";
		Console.WriteLine(line);
		for (int i = 0; i < go.transform.childCount; i++)
			Print(go.transform.GetChild(i).gameObject, indent + "  ", clickable);
	}
}
