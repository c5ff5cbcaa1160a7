/*
 * Runs one level's flow and its on-screen score. restart hides every panel, resumes time and
 * records the score at level start. addScore keeps the running score in PlayerPrefs and refreshes
 * all labels. A finished level adds a time bonus and the level score, then loads the next build
 * index after 5 seconds. A replay restores the recorded score and reloads the same scene. Both
 * paths may first show a rewarded ad through AdsManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public Transform gameplayPanel;
	public Transform pausePanel;
	public Transform levelCompletePanel;
	public Transform connexionPanel;
	
	public Transform scoreTextLabel;
	public Transform scoreAddTextLabel;
	public Transform hi_scoreTextLabel;
	public Transform bonus_scoreTextLabel;
	public Transform time_bonus_scoreTextLabel;
	public Transform levelTextLabel;
	public Transform piecesTextLabel;

	private AdsManager ads;

	public bool useRewardedAds = true;
	
	bool paused; 
	
	public Transform player;
	private float time;
	private int iniScore;

	void Awake()
	{
		ads = GetComponent<AdsManager>();
		player = GameObject.FindGameObjectWithTag("Player").transform;

	}

	// Use this for initialization
	void Start () {
	
		restart();
		onStartGame();
	}
	

	
	public void restart()
	{
		paused = false;
	
		pausePanel.gameObject.SetActive(false);
		gameplayPanel.gameObject.SetActive(false);
		levelCompletePanel.gameObject.SetActive(false);
		connexionPanel.gameObject.SetActive(false);
		
		Time.timeScale = 1f;
		// This is the score at the start of the attempt; onReplyLevel writes it back, so points
		// from a failed attempt are dropped.
		iniScore = PlayerPrefs.GetInt("score");
		
		GetComponent<AdsManager>().restart();
		
		
		if(GameObject.Find("music"))
		{
			GameObject.Find("music").GetComponent<AudioSource>().Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	
	
	}
	
	public void onPause()
	{
		paused = !paused;
		
		// A time scale of 0 stops time-scaled motion; the second call flips back to 1.
		Time.timeScale = paused ? 0 : 1;
		
		pausePanel  .gameObject.SetActive(paused);
		gameplayPanel  .gameObject.SetActive(!paused);
		

	}
	
	
	
	public void onStartGame()
	{

		gameplayPanel  .gameObject.SetActive(true);
		
		//reset 
		addScore(0,false,Vector3.zero);
		time = 0;
	}
	
	void  loadNextLevel()
	{
		// The next index is stored as the level to resume, and the loss count resets for the new
		// level.
		PlayerPrefs.SetInt("current_scene" , SceneManager.GetActiveScene().buildIndex + 1);
		PlayerPrefs.SetInt("numLoses",0);
		PlayerPrefs.Save();
		
		onShowAds();
		
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}

	public void onNextLevel()
	{
		
		loadNextLevel();
		
	}
	
	public void onReplyLevel()
	{
		
		// The loss count persists across reloads. On Android and other platforms the threshold is
		// 0, so every replay shows an ad and resets the count. On iPhone the count must reach 4,
		// so the fourth loss in a row triggers one.
		int numLoses = PlayerPrefs.GetInt("numLoses");
		numLoses ++;


		bool showAds = false;
		int offsetBeforeAds = 0;
		if(Application.platform == RuntimePlatform.Android)
		{
			offsetBeforeAds = 0;
		
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			offsetBeforeAds = 4;
			
		}
		
		if(numLoses >= offsetBeforeAds){
			showAds = true;
			numLoses = 0;
		}
		
		PlayerPrefs.SetInt("numLoses",numLoses);
		
		//reset score
		PlayerPrefs.SetInt("score",iniScore);

		PlayerPrefs.Save();
		
		if(showAds)
		{
			onShowAds();
		}
		
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void onLevelFinished(int score)
	{
		//show time bonus
		int timeBonus =(int) (1000 / Time.timeSinceLevelLoad);
		// Fewer seconds give a bigger bonus: a 40-second level gives 1000 / 40 = 25, and the cast
		// truncates fractions.
		setTextLabelValue(time_bonus_scoreTextLabel ,"TIME BONUS : " +timeBonus);
		
		addScore(timeBonus,false,Vector3.zero);			

		
		//show current score 
		addScore(score,false,Vector3.zero);			
		
		//show level completed panel
		levelCompletePanel.gameObject.SetActive(true);
		
		CancelInvoke("onNextLevel");
		// The completed panel stays up for 5 seconds before the next level loads.
		Invoke("onNextLevel" ,5f);
		
		
	}
	
	void onShowAds()
	{
		ads.ShowRewardedAd();

	}
	
	public void addScore(int s ,bool showAddText, Vector3 pos)
	{
		// The score lives only in PlayerPrefs, so each call reads, adds and writes it; s = 0 just
		// refreshes every label.
		int score = PlayerPrefs.GetInt("score");
		int hi_score = PlayerPrefs.GetInt("hi_score");

		score += s ;
		
		PlayerPrefs.SetInt("score",score);
		
		setTextLabelValue(scoreTextLabel ,"SCORE : " + score);
		setTextLabelValue(scoreAddTextLabel ,string.Empty +s);
		setTextLabelValue(bonus_scoreTextLabel ,"BONUS : " +s);
		setTextLabelValue(hi_scoreTextLabel ,string.Empty + hi_score);
		setTextLabelValue(levelTextLabel ,"LEVEL : " + SceneManager.GetActiveScene().buildIndex);
		// Coin counts come from the PlayerController on the object tagged Player, found in Awake.
		setTextLabelValue(piecesTextLabel ,player.GetComponent<PlayerController>().getCollectedCoins() + "/" + player.GetComponent<PlayerController>().getTotalCoins());
		
		
		
		if(showAddText && scoreAddTextLabel)
		{
		}	
	}
	
	public void setTextLabelValue(Transform txt ,string v)
	{
		if(txt == null)
		{
			return;
		}
		
		// A missing label is skipped; a child named "front" gets the same text.
		txt.GetComponent<Text>().text = v;
		
		if(txt.FindChild("front"))
		{
			txt.FindChild("front").GetComponent<Text>().text = v;
		}
	}
}
