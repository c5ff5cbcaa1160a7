/*
 * Interpolates v_out from v1 to v2 each frame, with t rising by speed per second, so speed 2 takes
 * 0.5 s. With two or more points in v_list it runs each segment in turn. An optional callback runs
 * once after the last segment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Transition : MonoBehaviour {

	public Vector3 v1;
	public Vector3 v2;

	public Vector3 v_out;
	public float speed;
	public System.Action<string> callback;
	public string callback_arg = "";
	public float t;

	public List<Vector3> v_list = new List<Vector3>();

	public bool playing = false;
	public int current_v = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(playing)
		{
			t +=  Time.deltaTime * speed;

			if(t >= 1)
			{
				if(v_list.Count < 2)
				{
					t = 1;
					playing = false;
					if(callback != null)
					{
						callback(callback_arg);
					}
				}else 
				{
					// The last segment starts at index Count - 2, and reaching it ends playback.
					// Otherwise t restarts at 0 and any overshoot past 1 is dropped.
					if(current_v >= v_list.Count - 2)
					{
						t = 1;
						playing = false;
					   if(callback != null)
					   {
						   callback(callback_arg);
					   }
					  
					}else 
					{
						current_v ++;
						t = 0;
						v1 = v_list[current_v];
						v2 = v_list[current_v + 1];
					}

				}
			}
			v_out = Vector3.Lerp(v1,v2,t);
		}
		
	}
	
	public void play(Vector3 _v1, Vector3 _v2, float _speed, System.Action<string> _callback = null  ,string _callback_arg = "")
	{
		v1 = _v1;
		v2 = _v2;
		speed = _speed;
		callback = _callback;
		callback_arg = _callback_arg;
		play();
	}
	
	public void play()
	{
		t = 0;
		playing = true;

		current_v = 0;
		// With a point list, its first two points replace the v1 and v2 just given.
		if(v_list.Count  >= 2)
		{
			v1 = v_list[current_v];
			v2 = v_list[current_v + 1];
		}

	}

	public void init(Vector3 p )
	{
		v1 = p;
		v2 = p ;
		v_out = p;
		t = 0;
		speed = 0;
		playing = false;
		current_v = 0;
		v_list.Clear();
	}

	public void stop()
	{
		playing = false;
	}
}
