using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* manage the behavior of the enemy :
 * 		+ follow the target block			*
 * 		+ fall in a dug hole if passed		*
 * 		+ got inside a hole , wait 3s and	*
 * 		  climb out on top of it			*
 * */
public class EnemyController : MonoBehaviour
{
	// singleton blocks manager
    private BlocksManager                               blocksManager;
    
    // path calculation data
    private BlocksManager.block                         sourceBlock;                                
    private BlocksManager.block                         targetBlock;
    private BlocksManager.block                         nextBlock;    
    private List<BlocksManager.block>                   path = new List<BlocksManager.block>();                                 
    private Vector3                                     lastPosition = Vector3.zero;
    private float                                       transition;                              
    private int                                         path_block_index;           
    
    // calculation speed
    public bool                                         debug = true;                               
    public float                                        speed = 2.5f;    
    private bool                                        useSearchCoroutine = false;

    // pathfinding algorithm data
    private int                                         search_presicion = 1000;                                        // for shortest algorithm hight precision for blocking the freez problem
    
    // second time path calculation
    private bool 										searchCoroutineFinished = true;
    private int										search_thread_id = -1;

    // transform data
    private Transform                                   mesh;		                                                    // enemy mesh to scale and rotate to update animations
    private float                                       scale = 1f;                             // save the original scale
    
    // we got in the hole event
    private bool                                        falledInHoll = false;                   // to check for falling every update
    private float                                       fallInHollDuration = 3; 			    // the delay to get a chanse to dig
    
    // palyer trans form for damage
    private Transform 									player;
    
    // Use this for initialization
    void Awake ()
    {
        this.blocksManager  = GameObject.Find("BlocksManager").GetComponent<BlocksManager>();
        this.mesh           = transform.FindChild("mesh");
        // The starting x scale is kept so facing can be flipped by sign without losing size.
        this.scale          = mesh.localScale.x;
        
        this.player         = GameObject.Find("block_player").transform;
    }
    
    // Use this for initialization
    void Start ()
    {
	    reset();
    }
    
    // reset all calculations
    private void reset()
    {
        this.sourceBlock        = null;
        this.targetBlock        = null;
        this.nextBlock          = null;                                 
        this.path.Clear();                    
        this.transition         = 0f;   
        this.path_block_index   = 0; 
        this.falledInHoll		= false;
        
        CancelInvoke("onExitHoll");
        
        mesh.GetComponent<SpriteAnim>().play("stand",1,1,1,0.1f,0);
    }
    
    // Update our enmy each frame
    void Update ()
    {
        // wait until the blocksManager grid is done
        if(!this.blocksManager.grid.isReady()){return;}
         
        // calculate the source block from the transform the once
		if(sourceBlock == null)
		{
           // The enemy is snapped to its cell once, so later lerps start from an exact block
           // origin.
           this.sourceBlock = this.blocksManager.grid.getNearestBlock(this.transform.position.x,this.transform.position.y);
           this.transform.position = this.sourceBlock.getOriginPosition();
        }
    
    	// mange search threads instaces
		if(this.search_thread_id == -1)
        {
            // -1 means no slot was free; the enemy then uses the synchronous search in slot 0
            // every frame.
            this.search_thread_id = this.blocksManager.grid.getFreeSearchThread();
        }
        
        // find target using coroutine every 3 seconds
        if(this.useSearchCoroutine && this.search_thread_id >= 0)
        {
        	if(searchCoroutineFinished)
        	{
           		StartCoroutine(findTargetCoroutine());
           	}
        }
        else
        {
            // Searched each frame in first mode with slot 0, so every enemy on this branch shares
            // slot 0.
            findTarget(false,this.search_presicion,0);
        }
        
        // check for the fall
        fallInHoll();
        
        // move the enemy
        moveToNextBlock();
        
        // check player hit
        hitPlayer();
        
        // debug 
        if(debug)
        {
            for(int i = 0 ; i < path.Count ; i ++)
            {
                this.path[i].debugDraw(Color.red);
            }
            if(this.sourceBlock != null)
            {
                this.sourceBlock.debugDraw(Color.green);
            }
            if(this.targetBlock != null)
            {
                this.targetBlock.debugDraw(Color.blue);
            }
        }
    }
    
    // reset path finding
    // default is follow the target position finding and a better precision of 0 - 20 - 100 - 1000 - 10000
    private bool findTarget(bool shortestPath = false,int search_presicion = 1000,int search_thread_id = 0)
    {
        this.targetBlock       = this.blocksManager.targetBlock;

        if(this.targetBlock == null || this.sourceBlock == null || !this.blocksManager.grid.isReady())
        {
            return false;
        }
        int call_count = 0;
        List<BlocksManager.block> finalPath = new List<BlocksManager.block>();
        bool got_path = BlocksManager.block.getShortestPathToBlock(this.sourceBlock,this.targetBlock,  finalPath,  ref call_count, shortestPath, search_presicion, search_thread_id);
        if(got_path)
        {
            // Index 1 skips the source itself, which is always first in a found path.
            this.path_block_index = 1;
            this.path.Clear();
            BlocksManager.block.addBlockList(finalPath,this.path);
        }
        return  got_path;
    }

    // move enemy to next position the gerenat speed
    private void moveToNextBlock()
    {
    	if(falledInHoll == true)
    	{
    		return;
    	}
    	
        // A new step starts only once the last one fully arrived, so a path change takes effect at
        // block boundaries.
        if(this.nextBlock == null || this.transition == 1f )
        {
            this.transition    = 0f;
            if(this.path_block_index < this.path.Count && this.path_block_index >= 0)
            {
                this.nextBlock     = path[path_block_index];
            }
        }
        if(this.nextBlock == null || this.sourceBlock == null)
        {
            return;
        }

        // Transation and Animatie the enemy
        this.transform.position         = Vector3.Lerp(this.sourceBlock.getOriginPosition(),this.nextBlock.getOriginPosition(),this.transition);
        Vector3 mvDir = this.transform.position-this.lastPosition;
        // Current x scale is kept when there is no horizontal move, so the enemy keeps facing its
        // last direction.
        float mesh_scale = this.transform.FindChild("mesh").localScale.x;
        float mesh_scaleZ = scale;
        float mesh_rotY = 0;

        if(mvDir.x > 0)
        {
            mesh_scale = scale;
        }
        else if(mvDir.x < 0)
        {
            mesh_scale = -scale;
        }
        
        BlocksManager.block cb = blocksManager.grid.getNearestBlock(transform.position.x,transform.position.y);
        if(mvDir.x == 0 && mvDir.y == 0)
        {
            if(  cb.isEmptyBlock() ) {mesh.GetComponent<SpriteAnim>().play("stand",1,1,1,0.1f,0);}
        }
        else if( cb.isBarreBlock() ){ mesh.GetComponent<SpriteAnim>().play("barre",1,1,2,0.1f,0); mesh.FindChild("grimp").localRotation = Quaternion.Euler(0f,mesh_rotY,0);
            mesh.FindChild("grimp").localPosition = new Vector3(0,0,-1.98f);}
        else if( cb.isStairBlock() ){
            if(cb.down_block != null &&  (!cb.down_block.isBrickBlock()  ))
            {
                mesh.GetComponent<SpriteAnim>().play("grimp",1,1,4,0.1f,0);
                mesh.FindChild("grimp").localRotation = Quaternion.Euler(0f,mesh_rotY,0);
                mesh.FindChild("grimp").localPosition = new Vector3(0,0,0f);
                if(mvDir.y >= 0) { mesh_scaleZ = scale;}
                else { mesh_scaleZ = scale;}
            }
            else
            {
                mesh.GetComponent<SpriteAnim>().play("stand",1,1,1,0.1f,0);
            }
        }
        else if(cb.isEmptyBlock())
        {
            if(mvDir.x != 0 && mvDir.y == 0) { 
                mesh.GetComponent<SpriteAnim>().play("walk",1,1,4,0.1f,0);
            }
            if(mvDir.x == 0 && mvDir.y != 0)
            {
                mesh.GetComponent<SpriteAnim>().play("fall",1,1,4,0.05f,0);
            }
        }
            
        // The x sign gives facing.
        this.transform.FindChild("mesh").localScale = new Vector3(mesh_scale,scale,mesh_scaleZ);
        
        // update last position
        this.lastPosition = this.transform.position;
        
        // change transation
        transition += Time.deltaTime * this.speed;
        // Arrival makes the reached block the new source; the index is clamped to the last entry
        // so the enemy waits at the target.
        if(this.transition > 1)
        {
            this.transition = 1;
            this.sourceBlock = this.nextBlock;
            this.path_block_index ++;
            if(this.path_block_index >= this.path.Count) {this.path_block_index = this.path.Count-1;}
        }
    }
    
    
    // fall in hole algorithm
    private void fallInHoll()
    {
    	if(falledInHoll)
    	{
    		return;
    	}
    	
    	BlocksManager.block b = this.blocksManager.grid.getNearestBlock(transform.position.x,transform.position.y);
    	if(b.down_block != null)
    	{
    		// Falling refills the hole at once via onUndug so the brick comes back while the enemy
    		// is inside.
    		if(b.down_block.duged)
    		{
	    		b.down_block.onUndug();
	    		Vector3 bpos = b.down_block.getOriginPosition();
	    		transform.position = new Vector3(bpos.x,bpos.y,transform.position.z);
	    		falledInHoll = true;
	    		
	    		mesh.GetComponent<SpriteAnim>().play("catch",1,1,2,0.1f,0);
	    		
	    		CancelInvoke("onExitHoll");
	    		// Enemy stays stuck for fallInHollDuration (3 s) before onExitHoll moves it up.
	    		Invoke("onExitHoll",fallInHollDuration);
    		}
    	}
    }
    
    // callback by the fallInHoll function
    private void onExitHoll()
    {
    	CancelInvoke("onExitHoll");
		falledInHoll = false;
		
		// move on top of this brick and reset all calculations
    	BlocksManager.block b = blocksManager.grid.getNearestBlock(transform.position.x,transform.position.y);
    	// Called again on exit; with the hole already closed it restarts the refill animation and
    	// timer.
    	b.onUndug();
    	if(b.up_block!=null)
    	{
    		// If the block above is not empty the enemy stays put with falledInHoll false, so the
    		// fall check can run again.
    		if(b.up_block.isEmptyBlock())
    		{
		    	Vector3 bpos = b.up_block.getOriginPosition();
		    	transform.position = new Vector3(bpos.x,bpos.y,transform.position.z);
		    	reset();
    		}
    	}
    }
    
    
    // check for player hit
    private void hitPlayer()
    {
    	// Checked every frame, so onHitByEnemy is called repeatedly while within 0.6 units.
    	if(Vector3.Distance(transform.position,player.transform.position) < 0.6)
    	{
    		player.GetComponent<PlayerController>().onHitByEnemy(gameObject);
    	}
    }
    // search coroutine , runs the full search then waits before the next one
    private IEnumerator findTargetCoroutine()
    {
    	searchCoroutineFinished = false;
    	Debug.Log("findTargetCoroutine started in thread "+search_thread_id);
    	// Second mode with a budget of 1,000,000,000 calls, limited in practice only by the
    	// visited flags; runs inside one frame.
    	findTarget(true,1000000000,search_thread_id);
    	// The wait spaces searches three seconds apart; searchCoroutineFinished blocks new starts
    	// until then.
    	yield return new WaitForSeconds(3.0f);
    	searchCoroutineFinished = true;
    	Debug.Log("findTargetCoroutine finished in "+search_thread_id);
    }
}
