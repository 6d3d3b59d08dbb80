/*
 * Drives the title menu. It switches which child panels are active and stores the sound and
 * language toggles in PlayerPrefs as 0 or 1. Both toggles also show up in the button sprite names,
 * and a 0 or 100 volume goes to child UIButtonSound components. The stage-size buttons store a
 * card count in stageCnt, and StartStage passes it to the Stage component on Main's stage object.
 * FadeIn and FadeOut run self-restarting coroutines over child sprites and textures, then call an
 * optional callback when they finish.
 */
using UnityEngine;
using System.Collections;

public class MainUI : MonoBehaviour {

	public delegate void Func();
	/// <summary>
	/// Found among the parent objects in Awake; SetSound, SetTitle and the game stage object are
	/// all reached through it.
	/// </summary>
	Main m_main;
	
	[SerializeField] GameObject m_panel;
	[SerializeField] GameObject m_menu;
	[SerializeField] GameObject m_stage;
	[SerializeField] GameObject m_quit;
	[SerializeField] UISprite m_quitBg;
	[SerializeField] UISprite m_quitYes;
	[SerializeField] UISprite m_quitNo;
	[SerializeField] GameObject m_book;
	
	[SerializeField] UISprite m_soundBtn;
	[SerializeField] UISprite m_startBtn;
	[SerializeField] UISprite m_cardBtn;
	[SerializeField] UISprite m_languageBtn;
	
	[SerializeField] GameObject m_credit;

	public Func function;

	/// <summary>
	/// Exposed so Stage.Back can reach this selector's TweenAlpha and fade it out.
	/// </summary>
	public GameObject stage
	{
		get { return m_stage; }
	}
	
	
	/// <summary>
	/// Public because Stage.Back calls it again to return to the menu, and ShowMenu leaves the same
	/// panel state on every call.
	/// </summary>
	public void Awake()
	{
		m_main = this.gameObject.GetComponentInParent<Main>();
		ShowMenu();
	}
	
	void Start()
	{
		SetButton();

		// Sprite choice depends on both flags: language 0 uses the plain names, and any other
		// value uses the names with a leading e.
		if(Main.bSound)
		{
			if(Main.language == 0)
				m_soundBtn.spriteName = "soundoff_p";
			else
				m_soundBtn.spriteName = "esoundoff_p";
		}
		else
		{
			if(Main.language == 0)
				m_soundBtn.spriteName = "soundon_p";
			else
				m_soundBtn.spriteName = "esoundon_p";
		}

		// Volume is all or nothing: 100 with sound on, 0 with it off. Unity's
		// GetComponentsInChildren skips inactive objects, so buttons on panels turned on later
		// only get their volume when the handler for that panel repeats this loop.
		int volume = 0;
		if(Main.bSound)
			volume = 100;
		UIButtonSound[] temps = this.gameObject.GetComponentsInChildren<UIButtonSound>();
		foreach(UIButtonSound temp in temps)
		{
			temp.volume = volume;			
		}
	}
	
	void OnClick_Start()
	{
		ShowStage();
	}

	/// <summary>
	/// Flips the flag and stores it under the sound key, then lets Main apply it before the button
	/// sprite is refreshed.
	/// </summary>
	void OnClick_Sounds()
	{
		if(Main.bSound)
		{
			Main.bSound = false;
			PlayerPrefs.SetInt("sound", 0);
		}
		else
		{
			Main.bSound = true;
			PlayerPrefs.SetInt("sound", 1);
		}
		m_main.SetSound();
		if(Main.bSound)
		{
			if(Main.language == 0)
				m_soundBtn.spriteName = "soundoff_p";
			else
				m_soundBtn.spriteName = "esoundoff_p";
		}
		else
		{
			if(Main.language == 0)
				m_soundBtn.spriteName = "soundon_p";
			else
				m_soundBtn.spriteName = "esoundon_p";
		}
	}

	/// <summary>
	/// Toggles only between 0 and 1. Afterwards SetButton redraws every menu button sprite and Main
	/// redraws the title for the new value.
	/// </summary>
	void OnClick_Language()
	{
		if(Main.language == 0)
		{
			PlayerPrefs.SetInt("language", 1);
			Main.language = 1;
		}
		else	
		{
			PlayerPrefs.SetInt("language", 0);
			Main.language = 0;		
		}
		
		SetButton();
		m_main.SetTitle();
	}
	
	void OnClick_Cards()
	{
		ShowBook();
	}
	
	/// <summary>
	/// Popup sprites change with the language, and MakePixelPerfect resizes each one to match its
	/// new sprite.
	/// </summary>
	void OnClick_Quit()
	{
		m_quit.SetActive(true);
		
		if(Main.language == 0)
		{
			m_quitBg.spriteName = "popquit";
			m_quitYes.spriteName = "yes_p";
			m_quitNo.spriteName = "no_p";
		}
		else
		{
			m_quitBg.spriteName = "epopquit";
			m_quitYes.spriteName = "eyes_p";
			m_quitNo.spriteName = "eno_p";
		}
		
		m_quitBg.MakePixelPerfect();
		m_quitYes.MakePixelPerfect();
		m_quitNo.MakePixelPerfect();

		int volume = 0;
		if(Main.bSound)
			volume = 100;
		UIButtonSound[] temps = this.gameObject.GetComponentsInChildren<UIButtonSound>();
		foreach(UIButtonSound temp in temps)
		{
			temp.volume = volume;			
		}
	}
	
	void OnClick_QuitYes()
	{
		Application.Quit();
	}
	
	void OnClick_QuitNo()
	{
		m_quit.SetActive(false);
	}
	
	void OnClick_Credit()
	{
		int volume = 0;
		if(Main.bSound)
			volume = 100;
		UIButtonSound[] temps = this.gameObject.GetComponentsInChildren<UIButtonSound>();
		foreach(UIButtonSound temp in temps)
		{
			temp.volume = volume;			
		}

		// Only the outer panel and the credit view stay active.
		m_panel.SetActive(true);
		m_menu.SetActive(false);
		m_stage.SetActive(false);
		m_book.SetActive(false);
		m_quit.SetActive(false);
		
		m_credit.SetActive(true);
	}
	
	void OnClick_CreditClose()
	{
		ShowMenu();
	}
	
	/// <summary>
	/// Card count for the next stage; each OnClick_N handler sets it right before StartStage reads
	/// it.
	/// </summary>
	int stageCnt = 0;
	void OnClick_4()
	{
		stageCnt = 4;
		StartStage();
	}
	
	void OnClick_8()
	{
		stageCnt = 8;
		StartStage();
	}
	
	void OnClick_12()
	{
		stageCnt = 12;
		StartStage();
	}
	
	void OnClick_16()
	{
		stageCnt = 16;
		StartStage();
	}
	
	void OnClick_20()
	{
		stageCnt = 20;
		StartStage();
	}
	
	void ShowBook()
	{
		m_panel.SetActive(false);
		m_book.SetActive(true);
		m_book.GetComponent<Book>().Set();
	}
	
	public void ShowMenu()
	{
		int volume = 0;
		if(Main.bSound)
			volume = 100;
		UIButtonSound[] temps = this.gameObject.GetComponentsInChildren<UIButtonSound>();
		foreach(UIButtonSound temp in temps)
		{
			temp.volume = volume;			
		}
		
		m_panel.SetActive(true);
		m_menu.SetActive(true);
		m_stage.SetActive(false);
		m_book.SetActive(false);
		m_quit.SetActive(false);
		m_credit.SetActive(false);
	}
	
	/// <summary>
	/// Fades the stage-size selector from transparent to opaque; the quit and credit views are not
	/// touched here.
	/// </summary>
	void ShowStage()
	{
		m_panel.SetActive(true);
		m_menu.SetActive(false);
		m_stage.SetActive(true);
		
		TweenAlpha tweenAlpha = m_stage.GetComponent<TweenAlpha>();
		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.Play(true);

		m_book.SetActive(false);
	}

	public void FadeIn(GameObject go, Func function)
	{
		StartCoroutine(FadeInObj(go, function));
	}
	
	/// <summary>
	/// Each pass raises every sprite below 1 by 0.01 and every texture below 1 by 0.05, then waits
	/// 0.05 s. Instead of looping, it starts a fresh copy of itself, so the callback runs once, on
	/// the pass that finds nothing left below 1. A sprite starting at 0 needs about 100 passes,
	/// roughly 5 seconds.
	/// </summary>
	IEnumerator FadeInObj(GameObject go, Func function)
	{
		bool isAlpha = false;
		
		UISprite[] arrSprite = this.gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite temp in arrSprite)
		{
			if(temp.alpha < 1f)
			{
				temp.alpha += 0.01f;
				isAlpha = true;
			}
		}
		
		UITexture[] arrTexture = this.gameObject.GetComponentsInChildren<UITexture>();
		foreach(UITexture temp in arrTexture)
		{
			if(temp.alpha < 1f)
			{
				temp.alpha += 0.05f;
				isAlpha = true;
			}
		}
		
		if(isAlpha)
		{
			yield return new WaitForSeconds(0.05f);
			StartCoroutine(FadeInObj(go, function));
		}
		else
		{
			if(function != null)
				function();
		}
		
		yield return null;
	}
	
	public void FadeOut(GameObject go, Func function)
	{
		StartCoroutine(FadeOutObj(go, function));
	}
	
	/// <summary>
	/// Works like FadeInObj but downward: both kinds step by 0.05 with a 0.01 s wait, so from 1 it
	/// takes about 20 passes.
	/// </summary>
	IEnumerator FadeOutObj(GameObject go, Func function)
	{
		bool isAlpha = false;
		
		UISprite[] arrSprite = this.gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite temp in arrSprite)
		{
			if(temp.alpha > 0)
			{
				temp.alpha -= 0.05f;
				isAlpha = true;
			}
		}
		
		UITexture[] arrTexture = this.gameObject.GetComponentsInChildren<UITexture>();
		foreach(UITexture temp in arrTexture)
		{
			if(temp.alpha > 0)
			{
				temp.alpha -= 0.05f;
				isAlpha = true;
			}
		}
		
		if(isAlpha)
		{
			yield return new WaitForSeconds(0.01f);
			StartCoroutine(FadeOutObj(go, function));
		}
		else
		{
			if(function != null)
				function();
		}
		
		yield return null;
	}

	/// <summary>
	/// Fades the selector back out, activates Main's stage object, then passes stageCnt to its
	/// Stage.
	/// </summary>
	void StartStage()
	{
		TweenAlpha tweenAlpha = m_stage.GetComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.enabled = true;
		tweenAlpha.Play(true);
			
		m_main.stage.SetActive(true);
		m_main.stage.GetComponent<Stage>().Set(stageCnt);
	}

	/// <summary>
	/// Sets the start, cards, language and sound sprites from the current language and sound flags.
	/// </summary>
	void SetButton()
	{
		if(Main.language == 0)
		{
			m_startBtn.spriteName = "start_p";
			m_cardBtn.spriteName = "card_p";
			m_languageBtn.spriteName = "english_p";
			
			if(Main.bSound)
				m_soundBtn.spriteName = "soundoff_p";
			else
				m_soundBtn.spriteName = "soundon_p";
		}
		else
		{
			m_startBtn.spriteName = "estart_p";
			m_cardBtn.spriteName = "ecard_p";
			m_languageBtn.spriteName = "korean_p";
			
			if(Main.bSound)
				m_soundBtn.spriteName = "esoundoff_p";
			else
				m_soundBtn.spriteName = "esoundon_p";
		}
	}
}
