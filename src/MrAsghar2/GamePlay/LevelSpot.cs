/*
 * A marker the player can reach or select in a level, whose type decides what reaching it does.
 * LevelController calls Init when it scans the scene; until then, ReachHere, UnReachHere and the
 * zombie-death handler do nothing. Selecting the spot tints and animates its sprite.
 */
using UnityEngine;
using UnityEngine.Events;
using OpenFramework;

namespace MrAsghar2.GamePlay
{
	public class LevelSpot : MonoBehaviour
	{
		const string _Select = "Select";
		const string _UnSelect = "UnSelect";

		public UnityAction OnReachHere;
		/// <summary>
		/// Changes at runtime: an AliveZombie spot becomes DeadZombie when its enemy dies.
		/// </summary>
		public SpotType type;
		
		[Space(8)]
		public Transform aliveZombiePoint;
		public Transform deadZombiePoint;
		public Transform lootPoint;
		public Transform generalPoint;

		[Space(8)]
		[Space(8)]
		public EnemyController enemyController = null;
		public LootBoxController lootBoxController = null;

		[Space(8)]
		public Animator myAnim = null;
		public SpriteRenderer mySprRend = null;
		public BoxCollider myBoxCollider = null;

		private LevelController levelController;

		[HideInInspector]
		public bool inited = false;
		public bool selected { get; private set; }

		/// <summary>
		/// A spot counts as enabled while its sprite is shown; DisableSpot turns off the sprite
		/// together with the collider and animator.
		/// </summary>
		public bool isEnabledSpot { get { return mySprRend.enabled; } }
		
		Color greenColor = new Color(1,1,1,1);
		Color redColor = new Color(1,1,1,1);

		#region Unity event functions

		void Awake()
		{
			selected = false;
		}

		/// <summary>
		/// An AliveZombie spot needs enemyController set, because its death event is subscribed
		/// here. A spot with a loot box disables itself when scavenging starts. Exit spots get the
		/// green tint here and keep it, since selection never recolours them.
		/// </summary>
		void Start()
		{
			if(type == SpotType.AliveZombie)
				enemyController.OnDead += OnZombieDead;

			if(lootBoxController != null)
				lootBoxController.OnScavengeStart += DisableSpot;

			greenColor = new Color(0x16 / 255f, 0xBE / 255f, 0x61 / 255f, 1);
			redColor = new Color(0xD8 / 255f, 0x27 / 255f, 0x57 / 255f, 1);

			if(type == SpotType.ExitLevel)
			{
				mySprRend.color = greenColor;
			}
		}
		#endregion

		public void DisableSpot()
		{
			mySprRend.enabled = false;
			myBoxCollider.enabled = false;
			myAnim.enabled = false;
		}

		public void Init(LevelController lc)
		{
			levelController = lc;
			inited = true;
		}

		/// <summary>
		/// AliveZombie turns off instant enemy look-back, ExitLevel disables itself and ends the
		/// level as a success, and NextArea only disables itself. OnReachHere then fires for every
		/// type.
		/// </summary>
		public void ReachHere()
		{
			if(inited)
			{
				if(type == SpotType.AliveZombie)
				{
					levelController.SetEnemiesCanInstantLookBack(false);
				}
				else if(type == SpotType.ExitLevel)
				{
					DisableSpot();
					levelController.SetGameEnd(true);
				}
				else if(type == SpotType.NextArea)
				{
					DisableSpot();
				}
				if(OnReachHere != null)
					OnReachHere();
			}
		}
		/// <summary>
		/// Leaving an alive zombie's spot restores normal look-back while keeping instant look-back
		/// off.
		/// </summary>
		public void UnReachHere()
		{
			if(inited)
			{
				if(type == SpotType.AliveZombie)
				{
					levelController.SetEnemiesCanInstantLookBack(false);
					levelController.SetEnemiesCanLookBack(true);
				}
			}
		}

		/// <summary>
		/// Changing the type to DeadZombie stops later visits from touching enemy look-back, and
		/// the kill lowers the controller's alive count.
		/// </summary>
		void OnZombieDead()
		{
			if(inited)
			{
				type = SpotType.DeadZombie;
				levelController.player.UnselectSpot();
				levelController.ManageNextAreaSpot(true);
			}
		}

		#region Select and Unselect
		/// <summary>
		/// selected is set even when the animator is off; only the trigger needs the animator
		/// enabled.
		/// </summary>
		public void OnSelected()
		{
			selected = true;

			if(myAnim.enabled)
			{
				selected = true;
				myAnim.SetTrigger(_Select);	
			}

			if(type != SpotType.ExitLevel)
				mySprRend.color = redColor;
		}

		public void OnUnselected()
		{
			if(type != SpotType.ExitLevel)
				mySprRend.color = new Color(1,1,1,1);

			selected = false;
			
			if(myAnim.enabled)
			{
				selected = false;
				myAnim.SetTrigger(_UnSelect);
			}
		}
		#endregion
	}
}
