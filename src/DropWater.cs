using UnityEngine;

public class DropWater : MonoBehaviour
{

    // the player
    private Transform player;
    
    // bonus score for the player
    public int bonus = 0;
    
    // Use this for initialization
    void Awake ()
    {
        // Needs a scene object named block_player with a PlayerController, or Awake or Update
        // throws.
        player = GameObject.Find("block_player").transform;
    }
    
    // Use this for initialization
    void Start ()
    {
	
	}
    
    // Update is called once per frame
    void Update ()
    {
        Vector3 ppos = player.transform.position;
        Vector3 pos = this.transform.position;
        // z is copied from the player so only x and y count toward the 0.7 pickup distance.
        pos.z = ppos.z;
        
        // take the drop water when the player near it
        if(Vector3.Distance(ppos,pos)<0.7)
        {
            // Bonus 0 marks a plain drop; any other value is passed on as the bonus amount.
            if(bonus == 0)
            {
                // normal drop water
                player.GetComponent<PlayerController>().onTakeDropWater(gameObject);
            }
            else
            {
                // bonus
                player.GetComponent<PlayerController>().onTakeBonus(gameObject,bonus);
            }
            
            // destroy this
            DestroyObject(gameObject);
        }
    }
}
