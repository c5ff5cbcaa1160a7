using UnityEngine;

public class AnimEvent : MonoBehaviour
{

    public Transform	receiver;
    void Start ()
	{
	
	}
    
    // Update is called once per frame
    void Update ()
	{
	
	}
    
    /*
	 * animation callback
	 * send event to the receiver
	 * 
	 * */
    public void onAnimEvent (string eventName)
	{
        if(receiver != null)
        {
	        // DontRequireReceiver lets an event name with no matching method pass silently instead
	        // of logging an error.
	        receiver.SendMessage(eventName,SendMessageOptions.DontRequireReceiver);
        }
        Debug.Log(eventName);
    }
}
