/*
 * Drives the grid-bound player. Each frame it reads on-screen buttons and keys, starts digs and
 * moves the player along the BlocksManager grid, clamping to block centres. It also picks the
 * animation and step sounds, and kills the player if it ends up inside an undug brick. Taking
 * every drop wins the level; death or enemy contact loses it. Both outcomes freeze enemies, stop
 * the persistent music and hand over to GameManager. GameManager.addScore reads the coin counts
 * back from here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {
	
	public bool debug = true;
	public float speed = 2.5f;
	
	public bool use_keyboard;

	GameManager manager;

	Transform leftButton;
	Transform rightButton;
	Transform upButton;
	Transform downButton;
	Transform cruzeButton;
	bool upButtonPressed;
	bool leftButtonPressed;
	bool rightButtonPressed;
	bool downButtonPressed;
	bool cruzeButtonPressed;

	BlocksManager blocksManager;
	BlocksManager.block sourceBlock;
	BlocksManager.block targetBlock;
	float transition= 0;

	public float input_x;
	public float input_y;
	public bool input_dug;



	bool isDuggin;
	Transform mesh;
	/// <summary>
	/// This is the position after the last move; the difference gives this frame's motion for
	/// facing and animation.
	/// </summary>
	Vector3 lastPosition = Vector3.zero;
	/// <summary>
	/// This is the unsigned mesh scale; its sign is flipped to face left or right.
	/// </summary>
	float scale = 1f;
	float dugDuration = 0.3f;
	/// <summary>
	/// Counts the drops still in the level; it goes down as each one is taken.
	/// </summary>
	int leftDropWaters;

	bool win;
	bool dead;
	int totalCoins;
	string lastAnim = string.Empty;

	AudioSource[] sounds;
	SpriteAnim animator;
	void Awake()
	{
		sounds = GetComponents<AudioSource>();
		
		manager = GameObject.Find("GameManager").GetComponent<GameManager>();
		blocksManager = GameObject.Find("BlocksManager").GetComponent<BlocksManager>();
		leftButton = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/LeftButton");
		rightButton = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/RightButton");
		upButton = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/UpButton");
		downButton = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/DownButton");
		cruzeButton = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/CruzeButton");
		mesh = transform.FindChild("mesh");
		animator = mesh.GetComponent<SpriteAnim>();
		scale = mesh.localScale.x;

	}
	// Use this for initialization
	void Start () {
		
		reset();
	}

	public int getTotalCoins()
	{
		return totalCoins;
	}

	public int getCollectedCoins()
	{
		return (totalCoins - leftDropWaters);
	}
	
	void reset()
	{
		sourceBlock = null;
		targetBlock = null;
		transition= 0;

		isDuggin = false;

		// Every child of the object named Golds counts as one collectible.
		leftDropWaters = GameObject.Find("Golds").transform.childCount;
		totalCoins = leftDropWaters;

		win = false;
		
		manager.addScore(0 ,false ,Vector3.zero);
		
		dead = false;

		CancelInvoke("onNextLevel");
		CancelInvoke("onRestart");
		CancelInvoke("onEndDug");
	}
	


	// Update is called once per frame
	void Update () {
		
		checkButtonsPressed();

		// Nothing moves until the grid is built; on the first ready frame the player snaps onto
		// its nearest block.
		if(!blocksManager.grid.isReady())
		{	
			return;
		}
		if(sourceBlock == null)
		{
			sourceBlock = blocksManager.grid.getNearestBlock( transform.position.x ,transform.position.y );
			transform.position = sourceBlock.getOriginPosition();
		}
		
		
		if(!win && !dead)
		{
			updateInput();
			dug();
			move();
			stickInHole();
		}
		
		
		if(debug)
		{
			if(sourceBlock != null)
			{
				sourceBlock.debugDraw(Color.green);
			}
			if(targetBlock != null)
			{
				targetBlock.debugDraw(Color.blue);
			}
		}

		// Saved after moving so move() can tell whether the fall animation just started.
		lastAnim = animator.animName;

	
	}
	
	void  move()
	{
		if(sourceBlock == null)
		{
			return;
		}
		// These are (min, max) clamp ranges for x and y; the huge bounds leave an axis free until
		// a block rule narrows them.
		Vector2 move_x = new Vector2(-100000,100000);
		Vector2 move_y = new Vector2(-100000,100000);


		float myInput_x = input_x;
		float myInput_y =input_y;

		// The player cannot move while a dig is running.
		if(isDuggin)
			return;

		// Diagonal input keeps only the horizontal part.
		if(myInput_x != 0 && myInput_y != 0)
		{
			myInput_y = 0;
		}


		bool falling = false;
		//auto fall
		if(sourceBlock.isEmptyBlock())
		{
			// Standing in an empty block with an open passage down onto an empty, bar or brick
			// block forces a fall that overrides input.
			if(sourceBlock.allows_move_down && sourceBlock.down_block != null)
			{
				if(sourceBlock.down_block.isEmptyBlock() 
				   || sourceBlock.down_block.isBarreBlock() 
				   || sourceBlock.down_block.isBrickBlock()
				   || sourceBlock.down_block.isSolidBrickBlock())
				{
					myInput_x = 0;
					myInput_y = -0.9f;
					falling = true;
				}				
			}
		}


		// Input is capped at 0.9, so at speed 2.5 and 60 fps one frame moves about 0.9 * 2.5 / 60
		// = 0.0375 units.
		myInput_x = Mathf.Clamp(myInput_x ,-0.9f ,0.9f);
		myInput_y = Mathf.Clamp(myInput_y ,-0.9f ,0.9f);
		transform.position += new Vector3(myInput_x * speed * Time.deltaTime 
		                                   , myInput_y * speed * Time.deltaTime 
		                                   , 0);
		
		// Allowed vertical motion pins x to the column centre, and allowed horizontal motion pins
		// y to the row, so the player stays on grid lines.
		if((myInput_y > 0 && sourceBlock.allows_move_up) || (myInput_y < 0 && sourceBlock.allows_move_down))
		{
			move_x = new Vector2(sourceBlock.getOriginPosition().x,sourceBlock.getOriginPosition().x);
		}				
		if((myInput_x > 0 && sourceBlock.allows_move_right) || (myInput_x < 0 && sourceBlock.allows_move_left))
		{
			move_y = new Vector2(sourceBlock.getOriginPosition().y,sourceBlock.getOriginPosition().y);
		}
		
		// The block is looked up again after moving, so the limits below use the block the player
		// has entered.
		sourceBlock = blocksManager.grid.getNearestBlock( transform.position.x ,transform.position.y );
		
		blocksManager.targetBlock = sourceBlock;
		
		Vector3 pos = sourceBlock.getOriginPosition();
		
		if(!sourceBlock.allows_move_left && myInput_x < 0 )
		{
			move_x.x = pos.x ;
		}
		if(!sourceBlock.allows_move_right && myInput_x > 0)
		{
			move_x.y = pos.x ;
		}
		// The test is >= 0, so even with no vertical input the player cannot rise above the origin
		// of a block that forbids moving up.
		if(!sourceBlock.allows_move_up && myInput_y  >= 0)
		{
			move_y.y = pos.y ;
		}
		if(!sourceBlock.allows_move_down && myInput_y < 0)
		{
			move_y.x = pos.y ;
		}


		transform.position = new Vector3(Mathf.Clamp(transform.position.x ,move_x.x,move_x.y ) ,Mathf.Clamp(transform.position.y ,move_y.x,move_y.y ) ,0 );

		//play the correct animation;
		//walk , stand fall or drag 


		Vector3 delta = transform.position - lastPosition;
		float mesh_scale = mesh.localScale.x;
		float mesh_scaleZ = scale;
		float angle_grimp = 0;
		// Facing changes only on horizontal motion; vertical motion keeps the last sign, which
		// dig() reads to pick a side.
		if(delta.x > 0)
		{
			mesh_scale = scale;
		}else if(delta.x < 0)
		{
			mesh_scale = -scale;
		}

		BlocksManager.block tb = blocksManager.grid.getNearestBlock( transform.position.x ,transform.position.y );
		if(delta.x == 0 && delta.y == 0)
		{
			if(tb.isEmptyBlock())
			{

				  animator.play("stand",1,1,1,0.1f,0);
			}
		}else
		{
			
			if(tb.isBarreBlock())
			{
				animator.play("barre",1,1,2,0.15f,0);
				mesh.FindChild("grimp").localRotation = Quaternion.Euler(0,angle_grimp,0);
				mesh.FindChild("grimp").localPosition = new Vector3(0,0,-0.53f);
			}else if(tb.isStairBlock())
			{
				// A ladder counts as climbing unless a brick lies below it; over a brick the stand
				// animation plays.
				if(tb.down_block != null && !tb.down_block.isBrickBlock())
				{
					animator.play("grimp",1,1,4,0.15f,0);
					mesh.FindChild("grimp").localRotation = Quaternion.Euler(0,angle_grimp,0);
					mesh.FindChild("grimp").localPosition = new Vector3(0,0,1.53f);
					if(delta.y >= 0)
						mesh_scaleZ = scale;
					else
						mesh_scaleZ = scale;
				}else
				{
					animator.play("stand",1,1,1,0.1f,0);
				}
			}else if(tb.isEmptyBlock())
			{
				if(falling){
					animator.play("fall",1,1,4,0.1f,0);
				}else
				{
						animator.play("walk",1,1,4,0.1f,0);
				}

			
			}
			
			
			
			
		}
	
		
		mesh.localScale = new Vector3(mesh_scale,scale,mesh_scaleZ);
		
		lastPosition = transform.position;

		// Sound indices used here are 3 walk, 4 bar, 5 fall and 8 climb; 0 stops the looping ones.
		if(animator.animName == "stand")
		{
			playStepsSounds(0); //stop  = 0
		}else if(animator.animName == "walk")
		{
			playStepsSounds(3); // walk = 3
		}else if(animator.animName == "fall")
		{
			// The fall sound plays once, when the fall animation first appears.
			if(lastAnim != "fall")
			{
				playStepsSounds(5); // fall = 5 
			}
		}else if(animator.animName == "grimp")
		{
			playStepsSounds(8); // grimp = 8 
		}else if(animator.animName == "barre")
		{
			playStepsSounds(4); // barre = 4 
		}

		

		//stop any animation if the player dont move
		if(delta.x == 0 && delta.y == 0)
		{
			if(animator.animName == "grimp" ||
			   animator.animName == "barre" ||
			   animator.animName == "walk" )

			{
				// When standing still, the looped walk, climb or bar animation is frozen on its
				// current frame instead of switching to stand.
				animator.loop_mode_paused = true;
			}
			playStepsSounds(0); //stop  = 0
		}else
		{
			animator.loop_mode_paused = false;
		}
		
	}
	
	void playStepsSounds(int i) // stop =0
	{
		// Stops looping step sounds 3, 4 and 8 except the one requested. An i below 3 only stops
		// them; an i of 3 or more also starts sounds[i] unless it is already playing.
		if(i != 3 && sounds[3].isPlaying)
		{
			sounds[3].Stop();
		}
		if(i != 4 && sounds[4].isPlaying)
		{
			sounds[4].Stop();
		}
		if(i != 8 && sounds[8].isPlaying)
		{
			sounds[8].Stop();
		}

		if(i >= 3)
		{
			if(!sounds[i].isPlaying)
			{
				sounds[i].Play();
			}
		}
	}
	
	void  updateInput()
	{
		// When use_keyboard is false, the input fields keep the values they hold and the on-screen
		// button flags are not applied.
		if(!use_keyboard)
		{
			return;
		}
		
		input_x = Input.GetAxis("Horizontal");
		input_y = Input.GetAxis("Vertical");
		// A dig is requested on release of the space key or while the dig button shows its pressed
		// tint.
		input_dug = (Input.GetKeyUp(KeyCode.Space) || cruzeButtonPressed);
		
		if(leftButtonPressed)
		{
			input_x = -1;
		}
		// A held on-screen button overrides the axis value with a full -1 or 1.
		if(rightButtonPressed)
		{
			input_x = 1;
		}
		if(upButtonPressed)
		{
			input_y = 1;
		}
		if(downButtonPressed)
		{
			input_y = -1;
		}

	}
	

	
	void  dug()
	{
		if(!input_dug || isDuggin)
			return;

		input_dug = false;
		
		if(sourceBlock != null)
		{
			// A dig needs solid ground below. The target is the block diagonally below on the
			// facing side: facing right (scale x >= 0) digs down_block.right_block.
			if(sourceBlock.down_block != null && !sourceBlock.down_block.isEmptyBlock())
			{
			 
				BlocksManager.block dig_block = null;


				if(mesh.localScale.x >= 0 && sourceBlock.down_block.right_block != null)
				{
					dig_block = sourceBlock.down_block.right_block;
				}
				if(mesh.localScale.x < 0 && sourceBlock.down_block.left_block != null)
				{
					dig_block = sourceBlock.down_block.left_block;
				}

				if(dig_block != null && dig_block.isDuggable() )
				{
					dig_block.onDug();
					isDuggin = true;
					animator.play("dig",1,1,6,0.03f,1);
					playStepsSounds(0);
					sounds[6].Play();
					CancelInvoke("onEndDug");
					// isDuggin blocks movement and further digs for dugDuration, 0.3 s.
					Invoke("onEndDug", dugDuration);
				}
			}
		}

	}
	void onEndDug()
	{
		isDuggin = false;
	}
	void  stickInHole()
	{
		if(sourceBlock != null)
		{
			// Being inside a brick that is not dug means the hole has closed over the player.
			if(!sourceBlock.duged && sourceBlock.isBrickBlock() )
			{
				
				onDead();
			}
		}
	}
	
	public void  onTakeBonus(GameObject drop ,int bonus )
	{
		if(win || dead)
			return;

		// Pickups after a win or death are ignored so they do not change the score; sound 7 marks
		// a bonus.
		manager.addScore(bonus ,true ,drop.transform.position);
		sounds[7].Play();
	}
	

	
	public void  onTakeDropWater(GameObject drop)
	{
		 	
		if(win || dead)
			return;

		// Each drop is worth 1 point, and taking the last one wins.
		leftDropWaters --;
		manager.addScore(1 ,true, drop.transform.position);

		sounds[2].Play();
		
		if(leftDropWaters == 0)
		{
			onWin();
		}
	}
	
	public void  onHitByEnemy(GameObject enemy)
	{
		
		if(win || dead)
			return;
		
		onDead();
		
	}
	
	
	public void  onWin ()
	{

		win = true;
		
		freezeEnemies();


		//play animation
		animator.play("win",1,1,4,0.15f,1);
		playStepsSounds(0);
		 
		// The level score is the build index times ten, e.g. 30 for scene 3; it is added after the
		// time bonus.
		manager.onLevelFinished( SceneManager.GetActiveScene().buildIndex * 10);// score has no sens here because level is perfect

		if(GameObject.Find("music"))
		{
			GameObject.Find("music").GetComponent<AudioSource>().Stop();
		}
		sounds[1].Play();
	}
	
	public void  onDead ()
	{
		
		dead = true;

		freezeEnemies();
		
		//animate and restart the level after 
		animator.play("dead",1,1,2,0.1f,0);
		playStepsSounds(0);
		if(GameObject.Find("music"))
		{
			GameObject.Find("music").GetComponent<AudioSource>().Stop();
		}
		sounds[0].Play();
		CancelInvoke("onRestart");
		// After 3 seconds GameManager reloads the level, restoring the score from the start of the
		// attempt.
		Invoke("onRestart" ,3f);

		
	}

	void onRestart()
	{
		manager.onReplyLevel();
	}
	
	void freezeEnemies()
	{
		Transform Enemies =   GameObject.Find("Enemies").transform;
		for(int i = 0 ; i < Enemies.childCount ; i++)
		{
			// Setting speed to 0 stops every enemy under the Enemies object.
			Enemies.GetChild(i).GetComponent<EnemyController>().speed = 0;
		}
	}

	void    checkButtonsPressed()
	{
		leftButtonPressed = false;
		if(leftButton)
		{
			// A UI button exposes no held state, so it counts as held when its CanvasRenderer
			// colour equals the pressed tint, pressedColor times colorMultiplier.
			if(leftButton.GetComponent<Button>().colors.pressedColor
			   * leftButton.GetComponent<Button>().colors.colorMultiplier
			   == leftButton.GetComponent<CanvasRenderer>().GetColor())
			{
				leftButtonPressed = true;
			}
		}
		
		rightButtonPressed = false;
		if(rightButton)
		{
			if(rightButton.GetComponent<Button>().colors.pressedColor
			   * rightButton.GetComponent<Button>().colors.colorMultiplier
			   == rightButton.GetComponent<CanvasRenderer>().GetColor())
			{
				rightButtonPressed = true;
			}
		}
		
		upButtonPressed = false;
		if(upButton)
		{
			if(upButton.GetComponent<Button>().colors.pressedColor
			   * upButton.GetComponent<Button>().colors.colorMultiplier
			   == upButton.GetComponent<CanvasRenderer>().GetColor())
			{
				upButtonPressed = true;
			}
		}
		
		downButtonPressed = false;
		if(downButton)
		{
			if(downButton.GetComponent<Button>().colors.pressedColor
			   * downButton.GetComponent<Button>().colors.colorMultiplier
			   == downButton.GetComponent<CanvasRenderer>().GetColor())
			{
				downButtonPressed = true;
			}
		}
		
		
		cruzeButtonPressed = false;
		if(cruzeButton)
		{
			if(cruzeButton.GetComponent<Button>().colors.pressedColor
			   * cruzeButton.GetComponent<Button>().colors.colorMultiplier
			   == cruzeButton.GetComponent<CanvasRenderer>().GetColor())
			{
				cruzeButtonPressed = true;
			}
		}
		
		
		
		
		
		
	}
	
}
