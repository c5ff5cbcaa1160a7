using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Title screen: seeds a default high score and starts a new game or continues the saved level.
/// </summary>
public class GameStart : MonoBehaviour {

	public Transform music;
	public int hi_score = 1000;

	private static Transform kept_music;

	private bool started;
	private AudioSource[] sounds ;
	
	// Use this for initialization
	void Start () {
	
		// The music object persists across scenes; other scenes find it by the name "music".
		// A title scene loaded again replaces the one kept before.
		if(kept_music)
			Destroy(kept_music.gameObject);
		kept_music = music;
		DontDestroyOnLoad(music);
		
		sounds = GetComponents<AudioSource>();

		
		started = false;
	
		int hi = PlayerPrefs.GetInt("hi_score");

		PlayerPrefs.SetInt("numLoses",0);
		PlayerPrefs.Save();

		// A stored 0 is treated as never set and replaced by the default of 1000.
		if(hi == 0)
		{
			hi = hi_score;
			PlayerPrefs.SetInt("hi_score",hi);
			PlayerPrefs.Save();
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	

	
	public void onNewGame()
	{
		if(!started)
		{
			started = true;
			
			// Sound index 1 must exist on this object.
			sounds[1].Play();
			
			PlayerPrefs.SetInt("score" ,0);
			PlayerPrefs.SetInt("current_scene", 0);
			PlayerPrefs.Save();
		
			CancelInvoke("LoadStartScene");
			Invoke("LoadStartScene" ,1.5f);

		}
	
	}
	
	public void onContinue()
	{
		
		if(!started)
		{
			started = true;
			
			sounds[1].Play();

			CancelInvoke("LoadStartScene");
			Invoke("LoadStartScene" ,1.5f);

		}
		
		
	}
	
	void LoadStartScene()
	{
		int current_scene = PlayerPrefs.GetInt("current_scene");
		

		// Scene 0 is this start scene, so a saved 0 means begin at level 1.
		if(current_scene == 0)
		{
			current_scene = 1;
		}

		// The last build scene is not a playable level, so reaching it wraps back to level 1.
		if(current_scene == SceneManager.sceneCountInBuildSettings - 1)
		{
			current_scene = 1;
		}

		if(Application.platform == RuntimePlatform.Android)
		{
			GetComponent<AdsManager>().ShowRewardedAd();
		}
		
		SceneManager.LoadScene(current_scene);
	}
}
