using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
	public Vector2 speed = new Vector2(0, 0);
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
		float x =  Time.time * speed.x;
		float y =  Time.time * speed.y;
		
		// Keeping only the fractional part holds the offset in [0,1), avoiding precision loss as
		// Time.time grows.
		float ox = x - ((int)x);
		float oy = y - ((int)y);

		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(ox,oy));
	}
}
