/*
 * Runs a Unity menu scene. Awake stops the scene's AudioSource, hides every panel and starts
 * Intro, which waits for the intro tween's duration, then plays the music and shows the main menu,
 * background and frame. Awake also loads the sound and language settings from PlayerPrefs, saving
 * defaults on first run, and applies them through SetSound and SetTitle. Other callers switch
 * between the main and stage panels and slide the manager object vertically with MoveBG. The
 * static bSound and language fields hold these settings for the rest of the program.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour {
    const int minHeight = 0;
    const int maxHeight = 720;

    [SerializeField]
    private GameObject m_main;
    public GameObject main { get { return m_main; } }

    [SerializeField]
    private GameObject m_stage;
    public GameObject stage { get { return m_stage; } }

    [SerializeField]
    private GameObject m_managerObj;
    public GameObject managerObj { get { return m_managerObj; } }

    [SerializeField]
    private TweenAlpha m_intro;
    [SerializeField]
    private GameObject m_bg;
    [SerializeField]
    private GameObject m_frame;


    [SerializeField]
    private UITexture m_title;
    [SerializeField]
    private UITexture m_etitle;


    private bool isUp = false;
    
	void Awake () {
        this.gameObject.GetComponent<AudioSource>().Stop();
        m_intro.gameObject.SetActive(true);
        m_main.SetActive(false);
        m_stage.SetActive(false);
        m_bg.SetActive(false);
        m_frame.SetActive(false);
        StartCoroutine(Intro(m_intro.duration));


        // A missing "sound" key means sound is on, and 1 is saved; any stored value other than 1
        // turns sound off.
        int value = 1;
        if (PlayerPrefs.HasKey("sound"))
        {
            value = PlayerPrefs.GetInt("sound");
        }
        else
        {
            PlayerPrefs.SetInt("sound", 1);
        }

        if (value == 1)
            bSound = true;
        else
            bSound = false;

        SetSound();


        language = 0;
        if (PlayerPrefs.HasKey("language"))
        {
            language = PlayerPrefs.GetInt("language");
        }
        else
        {
            // On first run, a Korean system language selects 0 and any other language selects 1;
            // the choice is saved so later launches skip this check.
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                PlayerPrefs.SetInt("language", 0);
            }
            else
            {
                PlayerPrefs.SetInt("language", 1);
                language = 1;
            }
        }
        SetTitle();
    }
	
	void Update () {
	
	}

    /// <summary>
    /// 0 shows m_title and any other value shows m_etitle (see SetTitle).
    /// </summary>
    public static int language;
    public static bool bSound = false;
    IEnumerator Intro(float duration)
    {
        yield return new WaitForSeconds(duration);
        this.gameObject.GetComponent<AudioSource>().Play();
        SetActiveMainUI();
        m_bg.SetActive(true);
        m_frame.SetActive(true);
    }

    public void SetActiveMainUI()
    {
        m_main.SetActive(true);
        m_stage.SetActive(false);
    }

    public void SetActiveStageUI()
    {
        m_main.SetActive(false);
        m_stage.SetActive(true);
    }

    public void MoveBG(bool isUp) {
        // The coroutine takes no parameter, so the direction is passed through this field.
        this.isUp = isUp;
        this.StartCoroutine("moveBG");
    }

    /// <summary>
    /// Each step moves 14 units, waits about 0.01 s and starts a new copy of itself, until y passes
    /// the bound. From y=720 moving up, 51 steps reach 6, which is still above 0, so a 52nd step
    /// ends at -8. The final position can therefore pass 0 or 720 by up to 13.
    /// </summary>
    IEnumerator moveBG()
    {
        Vector3 pos = m_managerObj.transform.localPosition;
        if (isUp)
        {
            if (pos.y > minHeight)
            {
                pos.y -= 14;
                m_managerObj.transform.localPosition = pos;
                yield return new WaitForSeconds(0.01f);
                this.StartCoroutine("moveBG");
            }
        }
        else
        {
            if (pos.y < maxHeight)
            {
                pos.y += 14;
                m_managerObj.transform.localPosition = pos;
                yield return new WaitForSeconds(0.01f);
                this.StartCoroutine("moveBG");
            }
        }
        yield return null;
    }

    public void SetSound()
    {
        // Button sounds get a volume of 100 when sound is on, otherwise 0.
        int volume = 0;
        if(bSound == true)
            volume = 100;

        // Inactive objects are included, so buttons on hidden panels also follow the setting.
        UIButtonSound[] sounds = this.gameObject.GetComponentsInChildren<UIButtonSound>(true);
        for (int i = 0; i < sounds.Length; i++)
            sounds[i].volume = volume;

        AudioSource source = this.gameObject.GetComponent<AudioSource>();
        source.mute = !bSound;
        // Unlike the button search, this one leaves out inactive objects, so sources on hidden
        // panels keep their current mute state.
        AudioSource[] srcs = this.gameObject.GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < srcs.Length; i++)
            srcs[i].mute = !bSound;
    }

    public void SetTitle()
    {
        if (language == 0)
        {
            m_title.gameObject.SetActive(true);
            m_etitle.gameObject.SetActive(false);
        }
        else
        {
            m_title.gameObject.SetActive(false);
            m_etitle.gameObject.SetActive(true);
        }
    }
}
