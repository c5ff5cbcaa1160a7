/*
 * Frame animator built on the object hierarchy. Each child is one animation and holds frame
 * objects named after it plus a number, such as walk3. A self-rescheduling Invoke steps one frame
 * every animSpeed seconds, and play() switches the animation, frame range, speed and mode.
 */
using UnityEngine;

public class SpriteAnim : MonoBehaviour {


	public int animMode = 0; // 0 repeat , 1 remanent
	public int startFrame = 1; // from child 1
	public int endFrame = 10;
	public int currentFrame = 1;
	public bool destroy_at_end = false;
	public string animName = "";
	public float animSpeed = 0.1f;
	public bool playInStart = true;
	public bool loop_mode_paused = false;
	public float alpha = 1;
	public int depth = -1000;
	// Use this for initialization
	void Start () {
	
		if(playInStart)
		{
			onNextFrame();
		}

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetFrame(string _anim, int frame)
	{
		animName = _anim;
		currentFrame = frame;

		// Only the child matching the animation stays active, and inside it only the frame object
		// named _anim + frame is shown, for example "dig4".
		for(int ac = 0 ; ac < transform.GetChildCount();ac++)
		{
			GameObject child = transform.GetChild(ac).gameObject;
			if(child.name == _anim)
			{
				if(!child.activeInHierarchy)
				{
					child.SetActive(true);
				}
				
				for(int i = 0 ; i < child.transform.GetChildCount() ; i++)
				{
					GameObject go = child.transform.GetChild(i).gameObject;
					
					if(go.name.Contains(_anim) )
					{
						if(go.name == _anim + frame)
						{
							go.SetActive(true);
							
						}else
						{
							go.SetActive(false);
						}
						
					}
				}
			}else
			{
				if(child.activeInHierarchy)
				{
					child.SetActive(false);
				}
			}
		}
		

		
	}

	void onNextFrame()
	{
		if(destroy_at_end)
		{
			// In mode 1 with destroy_at_end, currentFrame passes endFrame on the last step, and
			// the next tick destroys the object.
			if(animMode == 1 && currentFrame > endFrame)
			{
				DestroyObject(gameObject);
				return;
			}
		}



		if(!loop_mode_paused)
			SetFrame(animName,currentFrame);


		currentFrame++;
		
		// Mode 0 wraps, so frames 1..4 play 1, 2, 3, 4, 1. Mode 1 without destroy_at_end holds on
		// endFrame.
		if(currentFrame > endFrame)
		{
			if(animMode == 0)
			{
				currentFrame = startFrame;
			}else if(animMode == 1 && !destroy_at_end)
			{
				currentFrame = endFrame;
			}
		}
		CancelInvoke("onNextFrame");
		Invoke("onNextFrame" ,animSpeed);
		
	}
	
	public void play(string _anim,int _startFrame,int _beginFrame, int _endFrame, float _speed, int _mode)
	{

		// Identical settings mean the animation is already running, so calling this every frame
		// does not restart it.
		if(startFrame == _beginFrame && 
		   endFrame == _endFrame &&  
		   animName == _anim && 
		   animMode == _mode && 
		   animSpeed == _speed)
		{
			return;
		}

		startFrame = _beginFrame;
		endFrame = _endFrame;
		currentFrame = _startFrame;
		animName = _anim;
		animMode = _mode;
		animSpeed = _speed;
		loop_mode_paused = false;

		onNextFrame();
		
	}
}
