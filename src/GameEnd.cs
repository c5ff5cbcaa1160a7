/*
 * Runs once when the end screen loads: counts ended games, compares the saved score with the saved
 * high score, and either stores and announces a new high score or shows the old one. It then
 * saves, stops the persistent music object and sends the player back to scene 0 after 20 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameEnd : MonoBehaviour {

	public Transform hi_scoreTextLabel;
	public Transform new_hi_scoreTextLabel;

	private bool started;

	// Use this for initialization
	void Start () {
		started = false;
		
		// GetInt returns 0 for a missing key, so the first end screen stores 1.
		int gameEndedTimes = PlayerPrefs.GetInt("gameEndedTimes");
		PlayerPrefs.SetInt("gameEndedTimes" ,gameEndedTimes + 1);


		hi_scoreTextLabel.gameObject.SetActive(false);
		new_hi_scoreTextLabel.gameObject.SetActive(false);
		
		int score = PlayerPrefs.GetInt("score");
		int hi_score = PlayerPrefs.GetInt("hi_score");
		
		//reset hi_score
		if(score > hi_score)
		{
			hi_score = score;
			PlayerPrefs.SetInt("hi_score",hi_score);
			new_hi_scoreTextLabel.gameObject.SetActive(true);
			
		}else
		{
			hi_scoreTextLabel.gameObject.SetActive(true);
		}
		
		// Both labels get text, but only the one activated above is visible.
		setTextLabelValue(new_hi_scoreTextLabel,"NEW HI-SCORE : " + hi_score);	
		setTextLabelValue(hi_scoreTextLabel,"HI-SCORE : " + hi_score);	

		PlayerPrefs.Save();

		if(GameObject.Find("music"))
		{
			GameObject.Find("music").GetComponent<AudioSource>().Stop();
		}

		onStart();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	public void onStart()
	{

		// The guard keeps repeated calls from rescheduling the 20-second return.
		if(!started)
		{
			started = true;
			
			CancelInvoke("LoadStartScene");
			Invoke("LoadStartScene" ,20f);
		}
	
	}
	
	void LoadStartScene()
	{
		SceneManager.LoadScene(0);
		
	}
	

	
	
	public void setTextLabelValue(Transform txt ,string v)
	{
		if(txt == null)
		{
			return;
		}
		
		txt.GetComponent<Text>().text = v;
		
		if(txt.FindChild("front"))
		{
			txt.FindChild("front").GetComponent<Text>().text = v;
		}
	}
}
