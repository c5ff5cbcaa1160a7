using System.Collections.Generic;
using UnityEngine;

// manage static blocks in the scene ( dugable )
// construct blocksGrid blocks from scene
// debug moving algorithms by [ UP - DOWN - LEFT - RIGHT ]

public class BlocksManager : MonoBehaviour {

    public block targetBlock;
    public GameObject brick_anim_out_prefab;
    public GameObject brick_anim_in_prefab;
    
    public class block
    {
        public string                   name = string.Empty;
        public int                      row = 0, column = 0;
        /// <summary>
        /// Fixed number of independent search slots; getFreeSearchThread hands out indices 0 to 9
        /// and -1 after that.
        /// </summary>
        public const int                max_search_threads = 10;
        public GameObject               obj = null;
        public GameObject               anim_out=null,anim_in = null;
        public Vector3                  offset = Vector3.zero;
        public Vector3                  size = Vector3.one;
        public block                    left_block = null,  right_block = null,  up_block = null,  down_block = null;
        public bool                     allows_move_up = false, allows_move_down = false, allows_move_left = false, allows_move_right = false;
        /// <summary>
        /// duged means the hole is open; recovered stays false from the dig until the brick is
        /// shown again after the refill animation.
        /// </summary>
        public bool                     duged = false, recovered = true;
        public float                    dug_time = 0f;
        private GameObject				tempAnimOut;
        /// <summary>
        /// One visited flag per search slot, so searches in different slots do not block each other
        /// on a shared block.
        /// </summary>
        protected bool[]                is_thread_searching = new bool[max_search_threads];
        private float                   dug_duration = 7f;
        private float recover_duration = 0.3f;
        
        // block ctor
        public block(Vector3 _offset ,Vector3 _size)
        {
            name = string.Empty;
            row = 0; column = 0;
            obj = null;
            left_block = null; right_block = null; up_block = null; down_block = null;
            offset = _offset;
            size = _size;
            allows_move_up = false; allows_move_down = false; allows_move_left = false; allows_move_right = false;
            duged = false; dug_time = 0f;
            recovered = true;
            for(int i = 0; i < max_search_threads; i++)
            {
                is_thread_searching[i] = false;       
            }
        }

        // check the state of the block
        public bool isEmptyBlock()
        {
            // A dug brick counts as empty, so every other is...Block check below is false while
            // the hole is open.
            return obj == null || duged;
        }
     	public bool isStairBlock()
        {
            return obj && !isEmptyBlock() && obj.name.Contains("stair");
        }
        public bool isBarreBlock()
        {
            return obj && !isEmptyBlock() && obj.name.Contains("barre");
        }
        public bool isBrickBlock()
        {
            // Name test excludes stair and barre so objects whose names combine words are not
            // treated as diggable bricks.
            return obj && !isEmptyBlock() && obj.name.Contains("brick") && !obj.name.Contains("stair") && !obj.name.Contains("barre");
        }
        public bool isSolidBrickBlock()
        {
            return obj && !isEmptyBlock() && obj.name.Contains("brick_solid");
        }
        
        // update things
        public void update()
		{
			// Two phases on one timer: open for dug_duration (7 s), then after onUndug a further
			// recover_duration (0.3 s) before the brick reappears.
			if(duged)
			{
				dug_time+=Time.deltaTime;
				if(dug_time > dug_duration)
				{
					onUndug();
				}
			}
			else
			{
				if(recovered == false)
				{
					dug_time+=Time.deltaTime;
					if(dug_time > recover_duration)
					{
						onRecover();
					}
				}
			}	
		}
		
        // can player dig the block , because it's a brick block and has no block above it
		public bool isDuggable()
        {
            // Only an open-topped, fully recovered brick can be dug; solid bricks and bricks under
            // anything non-empty are refused.
            return  isBrickBlock() && !isSolidBrickBlock() && !duged && recovered && (up_block == null || (up_block!=null && up_block.isEmptyBlock()));
        }
        
        // dig in the brick block , then update allowed moving directions around it
        public void	onDug()
        {
        	if(isDuggable())
        	{
        		duged = true;
        		recovered = false;
        		// The block itself and its four neighbours are updated, since a hole changes what
        		// its neighbours may move into.
        		setAllowedMoveDirections();
        		setAllowedMoveDirectionsInAttachedBlocks();
        		if(obj)
        		{
        			obj.SetActive(false);
        		}
        		
        		// dug_time starts at 0 here so the 7 s open phase counts from this dig.
        		dug_time = 0;
        		
        		tempAnimOut = GameObject.Instantiate(anim_out, getOriginPosition(), Quaternion.Euler(new Vector3(90,180,0))) as GameObject;		
	            
	            Debug.Log("on dug");
        	}
        }
        
        // recover from dig , then update allowed moving directions around it
        public void onUndug()
		{
			if(tempAnimOut!=null)
			{
				// The dig animation is removed before the refill animation spawns so both never
				// show at once.
				GameObject.DestroyObject(tempAnimOut);
			}
			GameObject.Instantiate(anim_in, getOriginPosition(), Quaternion.Euler(new Vector3(90,180,0)));
			
			duged = false;
			// Left false so update runs the short recover phase and then onRecover shows the
			// brick; until then it still counts as empty.
			recovered = false;
			dug_time = 0;
			setAllowedMoveDirections();
			setAllowedMoveDirectionsInAttachedBlocks();
		}
		
		// recover from dig is 100 % , so show it in the scene
		public void onRecover()
		{
			if(obj)
			{
				obj.SetActive(true);
			}
			duged = false;
			recovered = true;
			dug_time = 0;
		}
		

		// calculate block origin position
		public Vector3 getOriginPosition()
        {
            // Rows grow downward, so y is negated: with offset (-20,10,0), row 6 column 13 is at
            // (-7, 4, 0).
            return new Vector3
            (
                column + offset.x,
                -row + offset.y,
                offset.z
            );
        }
        
        // enemy can't move horizontal unless it is above a brick or a stair , or on a barre
        public bool canMoveHorizontal()
        {
        	// Horizontal moves need footing below (brick or stair) or a bar in this block;
        	// otherwise the block is only a fall.
        	if(down_block!=null)
        	{
        		if(down_block.isBrickBlock() || down_block.isStairBlock())
        		{
        			return true;
        		}
        	}
        	if(isBarreBlock())
        	{
        		return true;
        	}
        	return false;
        }
        
        // update allowed moving directions for each empty block
        public void setAllowedMoveDirections()
        {
            // reset everything
            allows_move_up = false; allows_move_down = false; allows_move_left = false; allows_move_right = false;

			// Left and right need a non-brick neighbour and footing here; down only needs a
			// non-brick below; up needs this block to be a stair.
			if ( left_block!=null &&  !left_block.isBrickBlock() && canMoveHorizontal() ) { allows_move_left = true; }
			if ( right_block!=null &&  !right_block.isBrickBlock() && canMoveHorizontal() ) { allows_move_right = true; }
			if ( down_block!=null &&  !down_block.isBrickBlock() ) { allows_move_down = true; }
			if ( up_block!=null &&  !up_block.isBrickBlock() && isStairBlock() ) { allows_move_up = true; }
        }
        
        // to update attached blocks if this block state changes ( dug - undug )
        public void setAllowedMoveDirectionsInAttachedBlocks()
        {
            if ( left_block != null ) { left_block.setAllowedMoveDirections(); }
            if ( right_block != null ) { right_block.setAllowedMoveDirections(); }
            if ( down_block != null) { down_block.setAllowedMoveDirections(); }
            if ( up_block != null) { up_block.setAllowedMoveDirections(); }
        }
        
        // find best path to , the recursive algorithm with 2 mode and 2 search precision
        // algorithm chack the path from source and target poitions , then
        // source can open up to 10 search threads <10 at a time depending on the thread availability
        // first mode : return when find the traget for the first time , this will be the shortest distings by the number of the blocks behind
        // the problem here is we need to calcute the distings also by the move time of each block ( up - down - left and right )
        // so we need more checks to get the shortest path possible and that what the second mode do
        
        // second mode : return when we are una able to find the shotest path by the number of the moving blocks
        // the second mode loop for a number of itirations until it's done and get the best path
        // return with a list of the best blocks to travel
        public static bool getShortestPathToBlock(block source, block target, List<block> path, ref int callsCount, bool shortestPath = false, int maxCallsCount = 1000, int search_thread = 0)
        {
        	// A block already on the current recursion chain in this slot is refused, which stops
        	// cycles between neighbours.
        	if(source.is_thread_searching[search_thread])
        	{
        		return false;
        	}
            // The block is added before the target test, so a found path starts with the source
            // and ends with the target.
            path.Add(source);
            if (source == target)
            {
                return true;
            }

            // The limit is checked after the target test, so reaching the target still succeeds
            // once the budget is used up.
            if(callsCount > maxCallsCount)
        	{
        		return false;
        	}
        	callsCount++;
            List<block> up_path     = new List<block>();
            List<block> down_path   = new List<block>();
            List<block> left_path   = new List<block>();
            List<block> right_path  = new List<block>();
            bool found = false;
            
            // set thread is searching for the target now
            source.is_thread_searching[search_thread] = true;
            
            
            // start search
            block movingBlock = null;
            bool  isCorrect = false;
            bool  gotPath = false;
            List<block> nextBlockPath = null;
            
            // put search directions in array
            // so source can try move forwards and backwards
            int left = 0 , right = 1, up = 2, down = 3;
            int[] searchArray = new int[4];
            searchArray[0] = left; searchArray[1] = right; searchArray[2] = up; searchArray[3] = down;
            
            // now we can sort directions from the source to the target
            // we need to know where the the target is relative to source
            // then change the direction priorty to get the target before the other directions ( the favoraited direction )
            
            // for instace , source is up to the target
            // so we favort the soutrce to go downwards first to get near to the target
            // and so on .....
            int source_row = source.row;
            int target_row = target.row;
            
            int source_column = source.column;
            int target_column = target.column;
            
            
            /*
             * +---------+-------------------+--------+
             * |         |  CALCUTE DIR      |        |
             * +---------+-------------------+--------+
             * +---------+-------------------+--------+
             * |         |         UP        |        |
             * |  L E F T+---------+---------+ R I G H|
             * |         |DOWN/UP  |UP/DOWN  |        |
             * +---------+---------+---------+--------+
             * |         |         | DOWN    |        |
             * +---------+---------+---------+--------+
             **/
            if(source_row != target_row)
            {
	            // A larger row is lower on screen, so a target with a bigger row is searched
	            // downward first.
	            if(source_row < target_row)
	            {
	            	searchArray[0] = down;
	            	searchArray[3] = up;
	            	searchArray[1] = left;
	            	searchArray[2] = right;
	            	if(source_column < target_column)
	            	{
	            		searchArray[1] = right;
	            		searchArray[2] = left;
	            	}
	            }
	            else
	            if(source_row > target_row)
	            {
	            	searchArray[0] = up;
	            	searchArray[3] = down;
	            	searchArray[1] = left;
	            	searchArray[2] = right;
	            	if(source_column < target_column)
	            	{
	            		searchArray[1] = right;
	            		searchArray[2] = left;
	            	}
	            }
            }
            else
            if(source_column < target_column)
            {
            	searchArray[0] = right;
            	searchArray[3] = left;
            	searchArray[1] = up;
            	searchArray[2] = down;
            }
            else
            if(source_column > target_column)
            {
            	searchArray[0] = left;
            	searchArray[3] = right;
            	searchArray[1] = up;
            	searchArray[2] = down;
            }
            
            // calcute the small path count
            int smallestPathCount = 1000000;
            List<block> bestPath = null;
            for(int i = 0; i < 4; i++)
            {
            	if(searchArray[i] == left)
            	{
            		movingBlock = source.left_block;
	                isCorrect = source.allows_move_left;
	                nextBlockPath = left_path;
	                
	                // Over an open hole a sideways step is still allowed into an empty, stair or
	                // bar block, which lets the walker leave a hole edge.
	                if(  !isCorrect  &&  source.down_block!=null  && source.down_block.duged &&  movingBlock != null)
	                {
	                	if(movingBlock.isEmptyBlock() || movingBlock.isStairBlock() || movingBlock.isBarreBlock())
	                	{
	                		isCorrect = true;
	                	}
	                }	
            	}
            	else if(searchArray[i] == right)
            	{
            		movingBlock = source.right_block;
	                isCorrect = source.allows_move_right;
	                nextBlockPath = right_path;
	                if(  !isCorrect  &&  source.down_block!=null  && source.down_block.duged &&  movingBlock != null)
	                {
	                	if(movingBlock.isEmptyBlock() || movingBlock.isStairBlock() || movingBlock.isBarreBlock())
	                	{
	                		isCorrect = true;
	                	}
	                }
            	}
            	else if(searchArray[i] == up)
            	{
            		movingBlock = source.up_block;
	                isCorrect = source.allows_move_up;
	                nextBlockPath = up_path;
            	}
            	else if(searchArray[i] == down)
            	{
            		movingBlock = source.down_block;
	                isCorrect = source.allows_move_down;
	                nextBlockPath = down_path;
            	}
	                
	            gotPath = false;
	            
	            // Each direction fills its own list, so a failed branch leaves nothing in path.
	            if (movingBlock != null && isCorrect)
	            {
	                 gotPath = getShortestPathToBlock(movingBlock, target, nextBlockPath, ref callsCount, shortestPath,maxCallsCount,search_thread);
	            }
	            
	            // First mode stops on the first hit, which follows the preferred direction order
	            // rather than the fewest blocks.
	            if (gotPath && !shortestPath) // first mode got the path , and second mode is off ( it's the first mode )
	            {
	                // The slot flag is cleared before returning so the block can be used by later
	                // searches in the same slot.
	                source.is_thread_searching[search_thread] = false;
	                addBlockList(nextBlockPath, path);
	                return true;
	            }
	            else
	            if (gotPath && nextBlockPath.Count < smallestPathCount) // if we are found in the second mode , we need to check for the fastest path
	            {
	                smallestPathCount = nextBlockPath.Count;
	                bestPath = nextBlockPath;
	                found = true;
	            }
            }

            // revert search flag
            source.is_thread_searching[search_thread] = false;

            // found path in the second mode ,
            if (found)
            {
                addBlockList(bestPath, path);
                return true;
            }
            return false;
        }
        
        // append the source blocks to the target list
        public static void addBlockList(List<block> source, List<block>target)
        {
            // Appends in order, so the source stays first in the target list.
            for(int i = 0; i < source.Count; i ++)
            {
                target.Add(source[i]);
            }
        }
        
        // draw the block outline for debugging
        public void debugDraw(Color color)
        {
            Vector3 p = getOriginPosition();
            Debug.DrawLine ( p, p + new Vector3(size.x,0,0), color);
            Debug.DrawLine ( p + new Vector3(0,-size.y,0), p + new Vector3(size.x,-size.y,0), color);
            Debug.DrawLine ( p, p + new Vector3(0,-size.y,0), color);
            Debug.DrawLine ( p + new Vector3(size.x,0,0), p + new Vector3(size.x,-size.y,0), color);
        }
        
        // convert the block to string 
        public string toString()
        {
            return "al " + allows_move_left.ToString() + ", " +
            		   "ar " + allows_move_right.ToString() + ", " +
            		   "au " + allows_move_up.ToString()  + ", " +
            		   "ad " + allows_move_down.ToString() + ", " +
					   "o " + (obj!=null ? obj.name : string.Empty) + ", " +
					   "l " + (left_block!=null ? left_block.name : string.Empty) + ", " +
					   "r " + (right_block!=null ? right_block.name : string.Empty) + ", " +
					   "u " + (up_block!=null ? up_block.name : string.Empty) + ", " +
					   "d " + (down_block!=null ? down_block.name : string.Empty) + ", " +
					   "x " + row + ", " +
					   "y " + column;
        }
    }

    // blocks row class
    // push blocks in
    public class blocksRow  
    {
        public List <block>                         blocks = new List<block>();
        public blocksRow(int count,Vector3 _offset,Vector3 _size)
        {
            for (int i = 0 ; i < count ; i++)
            {
                blocks.Add(new block(_offset,_size));
            }
        }
        public block this [int index]
        {
            get {return blocks[index];}
            set {blocks[index] = value;}
        }
    }
    

    // the grid blocks class
    public class blocksGrid 
    {
        private bool                                connections_filled  = false;
        private bool                                allows_moving_filled = false;
        private int                                 used_search_threads = 0;
        public List <blocksRow>                     rows = new List<blocksRow>();
        public blocksGrid(int row_blocks_count,int rows_count,Vector3 grid_origine,Vector3 blocks_size)
        {
            connections_filled  = false;
            allows_moving_filled = false;
            used_search_threads = 0;
            for(int i = 0 ; i < rows_count ; i ++)
            {
                rows.Add(new blocksRow(row_blocks_count,grid_origine,blocks_size));
            }
        }

       	// if we can open new thread to search a fastest path
      	public int getFreeSearchThread()
        {
            this.used_search_threads ++;
            // Past ten claims the counter is held at the maximum and -1 is returned; the caller
            // must treat -1 as no slot.
            if(this.used_search_threads > block.max_search_threads) { this.used_search_threads = block.max_search_threads; return -1; }
            return this.used_search_threads-1;
        }
        // clear all search threads
        public void reset_search_threads()
        {
            this.used_search_threads = 0;
        }
        
        // blocks grid data manipulation
        public blocksRow this [int index]
        {
            get {return this.rows[index];}
            set {this.rows[index] = value;}
        }
        
        // fill neighbor blocks for others
        //  9    6  3
        //  8    5  2
        //  7    4  1
        public void fillBlocksConnections()
        {
            for(int i = 0 ; i < rows.Count ; i++)
            {
                for(int n = 0 ; n < rows[i].blocks.Count ; n++)
                {
                    // save row , column indexing
                    this[i][n].row       = i;
                    this[i][n].column    = n;
                    
                    // save neighbor blocks
                    this[i][n].left_block  = this.getBlock(i,n-1);
                    this[i][n].right_block = this.getBlock(i,n+1);
                    this[i][n].up_block    = this.getBlock(i-1,n);
                    this[i][n].down_block  = this.getBlock(i+1,n);
                }
            }
            connections_filled = true;
        }
        
        // calcute allowed move directions U L R D
        public void setAllowedMoveDirections()
        {
            for(int i = 0 ; i < this.rows.Count ; i++)
            {
                for(int n = 0 ; n < this.rows[i].blocks.Count ; n++)
                {
                    this[i][n].setAllowedMoveDirections();
                }
            }
            this.allows_moving_filled = true;
        }

        // return block from index
        public block getBlock(int row,int column)
        {
            // Out-of-range indices give null rather than throwing.
            if(row < 0 || row >= this.rows.Count){return null;}
            if(column < 0 || column >= this.rows[row].blocks.Count){return null;}
            return this[row][column];
        }   
    
        // position x , y
        public block getNearestBlock(float _x,float _y)
        {
            // Maps a world position to indices around the grid centre: x 0 gives column 20 of 40;
            // y 3 gives row |3-10| = 7.
            int x = Mathf.RoundToInt ( _x ) + rows[0].blocks.Count / 2 ;
            // Abs means points above the top row mirror back into the grid instead of returning
            // null.
            int y = Mathf.Abs ( Mathf.RoundToInt ( _y ) - rows.Count / 2 ) ;
            return this.getBlock( y , x );
        }
        
        // return true if the grid builded
        public bool isReady()
        {
            // Enemies wait on this so no path search runs before neighbours and move flags exist.
            return connections_filled && allows_moving_filled;
        }
        
        // update all blocks
		public void	update()
		{
			for(int i = 0 ; i < rows.Count ; i++)
            {
                for(int n = 0 ; n < rows[i].blocks.Count ; n++)
                {
                   	this[i][n].update();
                }
            }
		}
    }
    
    // blocks manager class
    public blocksGrid grid = new blocksGrid(40,20,new Vector3(-20,10,0),new Vector3(1,1,0));
   	
   	// build the grid from the scene
    void Start ()
    {
        fillGridFromScene();
        grid.fillBlocksConnections();
        grid.setAllowedMoveDirections();
        // Row 6 column 13 must exist in the 20 by 20-plus grid or this throws.
        targetBlock = grid[6][13];
    }

    // edit target block
    void Update ()
    {
        if(Input.GetKeyUp(KeyCode.UpArrow) && targetBlock.up_block != null)     {targetBlock = targetBlock.up_block;}
        if(Input.GetKeyUp(KeyCode.DownArrow) && targetBlock.down_block != null)    {targetBlock = targetBlock.down_block;}
        if(Input.GetKeyUp(KeyCode.LeftArrow) && targetBlock.left_block != null)    {targetBlock = targetBlock.left_block;}
        if(Input.GetKeyUp(KeyCode.RightArrow) && targetBlock.right_block != null)    {targetBlock = targetBlock.right_block;}
        
        // update grid
        grid.update();
    }
    // fill grid blocks from scene hierarchie
    private void fillGridFromScene()
    {
        // Each of the four child holders must exist or FindChild returns null and this throws.
        this.addChildrenToGrid(transform.FindChild("brick_blocks").gameObject);
        this.addChildrenToGrid(transform.FindChild("solid_brick_blocks").gameObject);
        this.addChildrenToGrid(transform.FindChild("stair_blocks").gameObject);
        this.addChildrenToGrid(transform.FindChild("barre_blocks").gameObject);
    }
    private void addChildrenToGrid(GameObject obj)
    {
        for(int i = 0 ; i < obj.transform.childCount ; i ++)
        {
            Transform child = obj.transform.GetChild(i);
            // Children whose names lack these words are skipped; a later child landing on the same
            // cell overwrites the earlier one.
            if(child.name.Contains("brick") || child.name.Contains("stair") || child.name.Contains("barre"))
            {
                // Uses local position, so the four holder objects must sit at the manager's origin
                // for cells to line up.
                block b = this.grid.getNearestBlock(child.localPosition.x,child.localPosition.y);
                b.obj = child.gameObject;
                b.name = child.name;
                b.anim_out = brick_anim_out_prefab;
                b.anim_in = brick_anim_in_prefab;
            }
        }
    }
}
