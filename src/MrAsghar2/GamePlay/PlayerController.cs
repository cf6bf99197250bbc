/*
 * Drives the player character through a level. It walks in from startPos to a hiding point, then
 * picks a LevelSpot, either automatically in FindTarget or when a spot is tapped. While the action
 * button is held, it walks out to that spot and attacks, scavenges, exits or moves on, depending
 * on the spot type. Shared boolean flags carry the state and are read every frame by Update and
 * FixedUpdate, while animator triggers and state tags decide when input and movement take effect.
 * Several public methods, such as HurtEnemy, SetHiding and StartToRun, are relayed from
 * PlayerAnimatorEventConector. Init must run after Start, because it reads the abilities and
 * weapon manager that Start loads.
 */
using System.Collections;
using MrAsghar2.Character;
using MrAsghar2.UI;
using MrAsghar2.WeaponSystem;
using OpenFramework;
using Sky.Audio;
using UnityEngine;

namespace MrAsghar2.GamePlay
{
	public class PlayerController : OpenFramework.MonoService
	{
		/// <summary>
		/// Animator parameter names; each must match a parameter in the animator controller for its
		/// SetTrigger or SetBool call to have any effect.
		/// </summary>
		private const string _Stand = "Stand";

		private const string _Walk = "Walk";

		private const string _InstantWalk = "InstantWalk";

		private const string _Run = "Run";

		private const string _Hide = "Hide";

		private const string _Sit = "Sit";

		private const string _Attack = "Attack";

		private const string _Scare = "Scare";

		private const string _SemiScare = "SemiScare";

		private const string _StandScavenging = "StandScavenging";

		private const string _SitDownScavenging = "SitdownScavenging";

		private const string _EndSitScavenge = "EndSitScavenge";

		private const string _LightMele = "LightMele";

		private const string _NormalMele = "NormalMele";

		private const string _HeavyMele = "HeavyMele";

		private const string _StandToShoot = "StandToShoot";

		private const string _BackToCoverWithGun = "BackToCoverWithGun";

		/// <summary>
		/// Set in Awake; PlayerAnimatorEventConector reaches the controller only through this, so
		/// with several controllers the last one to awake receives every relayed call.
		/// </summary>
		public static PlayerController instance;

		public CharacterModel character;

		[Space(7f)]
		[SerializeField]
		public Transform attackHitEffect;

		/// <summary>
		/// TalkAfterAttack compares this chance against Random.Range(0, 1) using &lt;=, so 0.5
		/// speaks after about half of the hits.
		/// </summary>
		[Space(10f)]
		[Range(0f, 1f)]
		public float afterAttackTalkChance = 0.5f;

		[Space(7f)]
		[SerializeField]
		public ShotgunManager shotgunManager;

		[Space(7f)]
		[SerializeField]
		private Animator anim;

		[Space(7f)]
		[SerializeField]
		private Material weaponMat;

		[SerializeField]
		private Material appearanceMat;

		[Space(7f)]
		[SerializeField]
		private Texture2D shotgunTexture;

		[Space(7f)]
		public Vector3 startPos;

		/// <summary>
		/// Set only by Init; until then Update returns at once and touches are ignored, so the
		/// walk-in queued by GoStartState waits for Init.
		/// </summary>
		private bool inited;

		/// <summary>
		/// True from button down to button up; while it holds, Update calls
		/// ActionButtonClickStationary every frame.
		/// </summary>
		private bool actionButtonPressed;

		[Space(7f)]
		private string levelSpotTag = "LevelSpot";

		/// <summary>
		/// Computed in Init and zero before it; both speeds are in world units per second and
		/// scaled by Time.deltaTime.
		/// </summary>
		private float overallWalkSpeed;

		private float overallRunSpeed;

		/// <summary>
		/// Starts true and is toggled by SetHiding and SetUnHiding; Scare and SemiScare do nothing
		/// while it is true.
		/// </summary>
		private bool hiding = true;

		private Transform runawayPos;

		private Transform exitLevelPos;

		private Transform hidingPoint;

		private float dis;

		private float step;

		/// <summary>
		/// Set by SetTarget to +1 when the target lies to the right and to -1 otherwise;
		/// WalkToTarget multiplies its step by it.
		/// </summary>
		private int dir = 1;

		/// <summary>
		/// True while mySpot holds a selected spot; UnselectSpot dereferences mySpot, so callers
		/// check this first.
		/// </summary>
		private bool selectedSpot;

		/// <summary>
		/// Changed only through SetCanMove and SetCantMove; WalkToTarget is not called until it is
		/// true.
		/// </summary>
		private bool canMove;

		private bool canRun;

		private bool reachedTarget;

		/// <summary>
		/// Keeps repeated trigger contacts from scaring the player again; ResetVariables clears it.
		/// </summary>
		private bool collideAliveEnemy;

		private bool scared;

		private bool semiScare;

		private bool attacking;

		private bool scavenging;

		private bool runToExit;

		private bool walkToHidingPos;

		private bool justWalk;

		/// <summary>
		/// Cooldown gate for the action and shoot buttons; cSetCanAction reopens it
		/// actionPermitTime seconds after a press.
		/// </summary>
		private bool canAction = true;

		private float actionPermitTime = 0.5f;

		private LevelController levelController;

		private Texture2D weaponTexture;

		private Transform target;

		private MrAsgharContext asgharContext;

		private InputService inputService;

		private SpotType spotType;

		private LevelSpot mySpot;

		private WeaponsManager weaponManager;

		private CharacterAbilities myAbilities;

		[Space(3f)]
		public float coverTalkingInterval = 3f;

		[Range(0f, 1f)]
		public float coverTalkingChance = 0.5f;

		[Space(3f)]
		[Range(0f, 1f)]
		public float emptyLootBoxTalkingChance = 0.8f;

		[Space(3f)]
		[Range(0f, 1f)]
		public float scavengTalkingChance = 0.5f;

		[Space(3f)]
		[Range(0f, 1f)]
		public float findLootTalkingChance = 0.5f;

		private bool shootButtonPressed;

		/// <summary>
		/// Example: efficentWalkSpeed 3 with the energy drink gives 3 + 2.2 = 5.2 units per second.
		/// This method uses myAbilities and weaponManager, so Start must already have run.
		/// </summary>
		public void Init(LevelController lc, Transform runawayPoint, Transform exitLevelPoint, Transform hidingPoint, bool energyDrinkPower)
		{
			levelController = lc;
			runawayPos = runawayPoint;
			exitLevelPos = exitLevelPoint;
			this.hidingPoint = hidingPoint;
			if (energyDrinkPower)
			{
				overallWalkSpeed = myAbilities.efficentWalkSpeed + PowerUpSettings.energyDrinkValue;
				overallRunSpeed = myAbilities.efficentRunSpeed + PowerUpSettings.energyDrinkValue;
			}
			else
			{
				overallWalkSpeed = myAbilities.efficentWalkSpeed;
				overallRunSpeed = myAbilities.efficentRunSpeed;
			}
			inited = true;
			// Picks a spot at once, so the action button icon is correct before the first touch.
			FindTarget();
			levelController.hudController.SetWeaponHealth(weaponManager.currentWeapon.uiSpr, weaponManager.currentWeapon.currentStrenght, weaponManager.currentWeapon.strenght);
			// Started by name so that StopCoroutine("TalkInCover") can stop it; the string form
			// only stops coroutines that were started by string.
			StartCoroutine("TalkInCover", coverTalkingInterval);
		}

		private void Awake()
		{
			instance = this;
			// Set in Awake so that OnEnable, which runs right after it, can already subscribe to
			// the input service.
			asgharContext = (MrAsgharContext)MonoService.context;
		}

		private void Start()
		{
			// On failure myAbilities keeps its default value and only a log line is written.
			if (!asgharContext.gameService.charactersManager.TryGetCharacterAbilities(CharacterModel.Hooshangi, out myAbilities))
			{
				UnityEngine.Debug.Log("player character abilities not found!");
			}
			weaponManager = asgharContext.gameService.weaponManager;
			// Sets the melee bool that matches the weapon's speed class; the other two are not
			// cleared here.
			switch (weaponManager.currentWeapon.speed)
			{
			case WeaponSpeedType.Fast:
				anim.SetBool(_LightMele, true);
				break;
			case WeaponSpeedType.Normal:
				anim.SetBool(_NormalMele, true);
				break;
			case WeaponSpeedType.Heavy:
				anim.SetBool(_HeavyMele, true);
				break;
			}
			weaponTexture = weaponManager.currentWeapon.texture;
			weaponMat.SetTexture("_MainTex", weaponTexture);
			Texture2D appearanceTexture = asgharContext.gameService.charactersManager.GetAppearanceTexture(character);
			// A null appearance leaves the material's current texture in place.
			if (appearanceTexture != null)
			{
				appearanceMat.SetTexture("_MainTex", appearanceTexture);
			}
			// Places the player and queues the walk to the hiding point; the walk itself starts
			// only after Init.
			GoStartState();
		}

		private void OnEnable()
		{
			// The first OnEnable runs before Start has set weaponManager; later re-enables apply
			// the melee bool again.
			if (weaponManager != null)
			{
				switch (weaponManager.currentWeapon.speed)
				{
				case WeaponSpeedType.Fast:
					anim.SetBool(_LightMele, true);
					break;
				case WeaponSpeedType.Normal:
					anim.SetBool(_NormalMele, true);
					break;
				case WeaponSpeedType.Heavy:
					anim.SetBool(_HeavyMele, true);
					break;
				}
			}
			// Subscribed here and removed in OnDisable, so each enable adds exactly one handler.
			asgharContext.inputService.touchBegan += OnTouchBegan;
		}

		private void OnDisable()
		{
			asgharContext.inputService.touchBegan -= OnTouchBegan;
		}

		private void FixedUpdate()
		{
			// The scared and semiScare checks make this fire once per exposure. Because
			// ResetVariables clears semiScare, a later look can still fully scare the player.
			if (!hiding && !scared && !semiScare && LevelController.anyEnemyLooking)
			{
				if (!levelController.extraLiveActive)
				{
					// With no extra life, the player is scared and every enemy is told to walk to
					// the player.
					Scare();
					levelController.SetEnemiesWalkToPlayer();
				}
				else
				{
					// An extra life turns the scare into a semi-scare and is used up here.
					SemiScare();
					levelController.extraLiveActive = false;
					levelController.HideExtraLiveIcon();
				}
			}
		}

		private void Update()
		{
			if (!inited)
			{
				return;
			}
			// The held button is handled before the movement branches, on every frame.
			if (actionButtonPressed)
			{
				ActionButtonClickStationary();
			}
			// Runs left at run speed until the player passes runawayPos. Clearing canRun means
			// SetGameEnd(false) is called only once.
			if (scared && canRun)
			{
				if (base.transform.position.x > runawayPos.position.x)
				{
					base.transform.Translate(Vector3.left * overallRunSpeed * Time.deltaTime);
				}
				else
				{
					canRun = false;
					levelController.SetGameEnd(false);
				}
				return;
			}
			// Runs right until the player passes the exit x, then stands still; the return skips
			// all later branches.
			if (runToExit)
			{
				if (base.transform.position.x < exitLevelPos.position.x)
				{
					base.transform.Translate(Vector3.right * overallRunSpeed * Time.deltaTime);
				}
				return;
			}
			if (walkToHidingPos)
			{
				// Example: speed 2 and deltaTime 0.02 give a step of 0.04. With dis = 0.03, the
				// player snaps onto the point, sits and clears the action flags.
				dis = hidingPoint.position.x - base.transform.position.x;
				step = overallWalkSpeed * Time.deltaTime;
				if (dis > step)
				{
					base.transform.Translate(Vector3.right * step);
					return;
				}
				base.transform.position = new Vector3(hidingPoint.position.x, base.transform.position.y, base.transform.position.z);
				anim.SetTrigger(_Sit);
				walkToHidingPos = false;
				ResetVariables();
				return;
			}
			// No stop condition here; the walk continues until ResetVariables clears justWalk.
			if (justWalk)
			{
				base.transform.Translate(Vector3.right * Time.deltaTime * overallWalkSpeed);
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.tag != "Enemy")
			{
				return;
			}
			// Assumes every Enemy-tagged collider carries an EnemyController.
			EnemyController enemy = other.GetComponent<EnemyController>();
			if (enemy.isAlive && !collideAliveEnemy)
			{
				// Set even when Scare does nothing because the player is hiding.
				collideAliveEnemy = true;
				if (!levelController.extraLiveActive)
				{
					enemy.WalkToPlayer();
					Scare();
				}
				else
				{
					SemiScare();
					levelController.extraLiveActive = false;
					levelController.HideExtraLiveIcon();
				}
			}
		}

		public void FindTarget()
		{
			// Only active LevelSpot objects are returned, and the scene is searched on every call.
			LevelSpot[] spots = UnityEngine.Object.FindObjectsOfType<LevelSpot>();
			bool spotFound = false;
			if (selectedSpot)
			{
				UnselectSpot();
			}
			LevelSpot aliveZombieSpot = null;
			LevelSpot cabinetSpot = null;
			LevelSpot deadZombieSpot = null;
			LevelSpot nextAreaSpot = null;
			LevelSpot exitLevelSpot = null;
			LevelSpot otherSpot = null;
			float nearestSqrDistance = 0f;
			float sqrDistance = 0f;
			for (int i = 0; i <= spots.Length - 1; i++)
			{
				// Alive-zombie spots are chosen by nearest squared distance, with isEnabledSpot
				// ignored. Example: squared distances 9 and 4 select the spot at 4.
				if (spots[i].type == SpotType.AliveZombie)
				{
					if (aliveZombieSpot == null)
					{
						spotFound = true;
						aliveZombieSpot = spots[i];
						nearestSqrDistance = (base.transform.position - aliveZombieSpot.transform.position).sqrMagnitude;
						continue;
					}
					sqrDistance = (base.transform.position - spots[i].transform.position).sqrMagnitude;
					if (sqrDistance < nearestSqrDistance)
					{
						nearestSqrDistance = sqrDistance;
						aliveZombieSpot = spots[i];
					}
				}
				else if (spots[i].type == SpotType.Cabinet && spots[i].isEnabledSpot)
				{
					// For the other types, the last enabled spot in the array wins, not the
					// nearest one.
					spotFound = true;
					cabinetSpot = spots[i];
				}
				else if (spots[i].type == SpotType.DeadZombie && spots[i].isEnabledSpot)
				{
					spotFound = true;
					deadZombieSpot = spots[i];
				}
				else if (spots[i].type == SpotType.NextArea && spots[i].isEnabledSpot)
				{
					spotFound = true;
					nextAreaSpot = spots[i];
				}
				else if (spots[i].type == SpotType.Other && spots[i].isEnabledSpot)
				{
					spotFound = true;
					otherSpot = spots[i];
				}
				else if (spots[i].type == SpotType.ExitLevel && spots[i].isEnabledSpot)
				{
					spotFound = true;
					exitLevelSpot = spots[i];
				}
			}
			// Priority order: alive zombie, cabinet, dead zombie, next area, other, exit level.
			if (spotFound)
			{
				if (aliveZombieSpot != null)
				{
					mySpot = aliveZombieSpot;
					SetTarget(mySpot.aliveZombiePoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Attack);
				}
				else if (cabinetSpot != null)
				{
					mySpot = cabinetSpot;
					SetTarget(mySpot.lootPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Scavenge);
				}
				else if (deadZombieSpot != null)
				{
					mySpot = deadZombieSpot;
					SetTarget(mySpot.deadZombiePoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Scavenge);
				}
				else if (nextAreaSpot != null)
				{
					mySpot = nextAreaSpot;
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
				}
				else if (otherSpot != null)
				{
					mySpot = otherSpot;
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
				}
				else if (exitLevelSpot != null)
				{
					mySpot = exitLevelSpot;
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
				}
				// mySpot is non-null here because spotFound is only set by a branch that also
				// assigns one of the candidates.
				spotType = mySpot.type;
				selectedSpot = true;
				mySpot.OnSelected();
			}
			else
			{
				// With no spot, mySpot stays null after UnselectSpot and selectedSpot stays false.
				levelController.hudController.SetActionButtonIcon(ActionType.None);
			}
		}

		public void UnselectSpot()
		{
			mySpot.OnUnselected();
			mySpot = null;
			selectedSpot = false;
		}

		private void OnTouchBegan(Vector2 touchPos, int touchId)
		{
			// Taps are ignored while the game is uninitialised, scared, exiting or in any
			// automatic walk.
			if (!inited || scared || runToExit || walkToHidingPos || justWalk)
			{
				return;
			}
			// Physics.Raycast only hits 3D colliders, so a spot needs a 3D collider to be
			// tappable. The tagged object must also carry a LevelSpot, and Camera.main must exist.
			Ray ray = Camera.main.ScreenPointToRay(touchPos);
			RaycastHit hitInfo = default(RaycastHit);
			if (Physics.Raycast(ray, out hitInfo) && hitInfo.transform.tag == levelSpotTag && !hitInfo.transform.GetComponent<LevelSpot>().selected)
			{
				if (selectedSpot)
				{
					UnselectSpot();
				}
				mySpot = hitInfo.transform.GetComponent<LevelSpot>();
				spotType = mySpot.type;
				// Same type-to-point and icon mapping as in FindTarget.
				switch (spotType)
				{
				case SpotType.AliveZombie:
					SetTarget(mySpot.aliveZombiePoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Attack);
					break;
				case SpotType.DeadZombie:
					SetTarget(mySpot.deadZombiePoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Scavenge);
					break;
				case SpotType.Cabinet:
					SetTarget(mySpot.lootPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Scavenge);
					break;
				case SpotType.ExitLevel:
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
					break;
				case SpotType.NextArea:
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
					break;
				case SpotType.Other:
					SetTarget(mySpot.generalPoint);
					levelController.hudController.SetActionButtonIcon(ActionType.Move);
					break;
				}
				selectedSpot = true;
				mySpot.OnSelected();
			}
		}

		public void OnActionButtonDown()
		{
			if (canAction && selectedSpot)
			{
				canAction = false;
				actionButtonPressed = true;
				// Stand fires the Walk trigger.
				Stand();
				StartCoroutine("cSetCanAction");
				StopCoroutine("TalkInCover");
				// For a zombie, enemies switch from normal to instant look-back; HurtEnemy and
				// ShootToEnemy switch them back.
				if (mySpot.type == SpotType.AliveZombie)
				{
					levelController.SetEnemiesCanLookBack(false);
					levelController.SetEnemiesCanInstantLookBack(true);
					levelController.TryEnemiesForInstantLookBack();
				}
			}
		}

		private IEnumerator cSetCanAction()
		{
			yield return new WaitForSeconds(actionPermitTime);
			canAction = true;
		}

		public void OnActionButtonUp()
		{
			actionButtonPressed = false;
			// Release while out of cover: cancel any scavenge, snap back to the hiding x and clear
			// the action flags.
			if (!hiding && selectedSpot && !scared && !runToExit && !walkToHidingPos)
			{
				if (scavenging)
				{
					AudioContext2D.Instance.StopOther();
					// Names must match the Invoke calls exactly, including the spelling
					// EndSitScavengin.
					CancelInvoke("EndSitScavengin");
					CancelInvoke("EndStandScavenging");
					levelController.hudController.CancelScavengingTimer();
				}
				mySpot.UnReachHere();
				BackToHidingPos();
				ResetVariables();
				// Clears the Walk trigger queued by Stand so it does not fire after Hide.
				anim.ResetTrigger(_Walk);
				// Hide is not fired again when the animator is already in a BackToHiding state.
				if (!anim.GetCurrentAnimatorStateInfo(0).IsTag("BackToHiding"))
				{
					anim.SetTrigger(_Hide);
				}
				StartCoroutine("TalkInCover", coverTalkingInterval);
			}
			else if (hiding && !anim.GetCurrentAnimatorStateInfo(0).IsTag("HidingIdle"))
			{
				// Released before the player left hiding but while not yet idle: snap back and
				// hide, leaving the action flags untouched.
				BackToHidingPos();
				anim.ResetTrigger(_Walk);
				if (!anim.GetCurrentAnimatorStateInfo(0).IsTag("BackToHiding"))
				{
					anim.SetTrigger(_Hide);
				}
				StartCoroutine("TalkInCover", coverTalkingInterval);
			}
		}

		private void ActionButtonClickStationary()
		{
			if (!selectedSpot || scared || runToExit)
			{
				return;
			}
			// Walks only after something has called SetCanMove; actions wait for reachedTarget.
			if (canMove && !reachedTarget)
			{
				WalkToTarget();
			}
			else
			{
				if (!reachedTarget)
				{
					return;
				}
				// Each action starts once, guarded by its own flag, even though this runs every
				// frame while the button is held.
				switch (spotType)
				{
				case SpotType.AliveZombie:
					if (!attacking)
					{
						attacking = true;
						anim.SetTrigger(_Attack);
					}
					break;
				case SpotType.DeadZombie:
					if (!scavenging)
					{
						scavenging = true;
						anim.SetTrigger(_SitDownScavenging);
						// The Invoke and the HUD timer share scavengingTime, so both finish
						// together; an early release cancels both in OnActionButtonUp.
						Invoke("EndSitScavengin", mySpot.lootBoxController.scavengingTime);
						levelController.hudController.RunScavengingTimer(mySpot.lootBoxController.scavengingTime);
						AudioContext2D.Instance.Play("Loot", "Loot", 0, true);
						ScavengingTalk();
					}
					break;
				case SpotType.Cabinet:
					if (!scavenging)
					{
						scavenging = true;
						anim.SetTrigger(_StandScavenging);
						Invoke("EndStandScavenging", mySpot.lootBoxController.scavengingTime);
						levelController.hudController.RunScavengingTimer(mySpot.lootBoxController.scavengingTime);
						AudioContext2D.Instance.Play("Loot", "Loot", 0, true);
						ScavengingTalk();
					}
					break;
				case SpotType.ExitLevel:
					if (!runToExit)
					{
						if (levelController.missionType != MissionType.Radio)
						{
							TalkAfterEndMission();
						}
						else
						{
							TalkAfterRadioMission();
						}
						runToExit = true;
						anim.SetTrigger(_Run);
						// Clears selectedSpot, so from the next frame this method returns at its
						// first check.
						UnselectSpot();
					}
					break;
				case SpotType.NextArea:
					if (!walkToHidingPos)
					{
						// Then justWalk makes Update walk the player right without stopping.
						levelController.GoToNextPart();
						UnselectSpot();
						ResetVariables();
						justWalk = true;
					}
					break;
				case SpotType.Other:
					if (!walkToHidingPos)
					{
						UnselectSpot();
						ResetVariables();
						justWalk = true;
					}
					break;
				}
			}
		}

		public void OnShootButtonDown()
		{
			// Shooting needs bullets, the cooldown, a selected alive-zombie spot, no press in
			// progress, and the animator in a HidingIdle-tagged state.
			if (shotgunManager.bullets > 0 && canAction && mySpot != null && mySpot.type == SpotType.AliveZombie && !shootButtonPressed && anim.GetCurrentAnimatorStateInfo(0).IsTag("HidingIdle"))
			{
				shootButtonPressed = true;
				canAction = false;
				StartCoroutine("cSetCanAction");
				StopCoroutine("TalkInCover");
				// The shotgun texture stays on the weapon material until
				// ChangeWeaponTextureToNormal or Scare restores weaponTexture.
				weaponMat.SetTexture("_MainTex", shotgunTexture);
				anim.SetTrigger(_StandToShoot);
				if (mySpot != null && mySpot.type == SpotType.AliveZombie)
				{
					levelController.SetEnemiesCanLookBack(false);
					levelController.SetEnemiesCanInstantLookBack(true);
					levelController.TryEnemiesForInstantLookBack();
				}
			}
		}

		public void OnShootButtonUp()
		{
			// Return to cover only once the Shooting state is reached; the pressed flag is cleared
			// either way.
			if (shootButtonPressed && anim.GetCurrentAnimatorStateInfo(0).IsTag("Shooting"))
			{
				BackToHidingPos();
				anim.SetTrigger(_BackToCoverWithGun);
				StartCoroutine("TalkInCover", coverTalkingInterval);
				if (mySpot != null && mySpot.type == SpotType.AliveZombie)
				{
					mySpot.UnReachHere();
				}
			}
			shootButtonPressed = false;
		}

		public void ChangeWeaponTextureToNormal()
		{
			weaponMat.SetTexture("_MainTex", weaponTexture);
		}

		public void ShootToEnemy()
		{
			if (mySpot != null && mySpot.type == SpotType.AliveZombie)
			{
				// Fixed damage of 40 with the Heavy speed type, independent of the equipped
				// weapon.
				mySpot.enemyController.GetHurt(40f, WeaponSpeedType.Heavy);
				levelController.SetEnemiesCanInstantLookBack(false);
				levelController.SetEnemiesCanLookBack(true);
			}
		}

		public void CheckToFindNextTarget()
		{
			if (!selectedSpot)
			{
				FindTarget();
			}
		}

		public void Stand()
		{
			anim.SetTrigger(_Walk);
		}

		public void WalkToTarget()
		{
			// Moves only while the animator is in a Walking-tagged state. Example: x 3.0 and
			// target 3.15 give dis 0.15 < 0.2, so the player snaps onto the target and marks it
			// reached.
			if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Walking"))
			{
				dis = Mathf.Abs(base.transform.position.x - target.position.x);
				if (dis < 0.2f)
				{
					base.transform.position = new Vector3(target.position.x, base.transform.position.y, base.transform.position.z);
					reachedTarget = true;
					mySpot.ReachHere();
				}
				else
				{
					base.transform.Translate(Vector3.right * dir * overallWalkSpeed * Time.deltaTime);
				}
			}
		}

		public void BackToHidingPos()
		{
			// Only x changes; if no spot remains selected, a new one is picked.
			base.transform.position = new Vector3(hidingPoint.position.x, base.transform.position.y, base.transform.position.z);
			if (!selectedSpot)
			{
				FindTarget();
			}
		}

		public void Scare()
		{
			if (!hiding)
			{
				AudioContext2D.Instance.PlaySFX("Miscellaneous", 0, false);
				// Restores the weapon texture in case the shotgun texture was showing.
				ChangeWeaponTextureToNormal();
				scared = true;
				anim.SetTrigger(_Scare);
			}
		}

		public void SemiScare()
		{
			if (!hiding)
			{
				AudioContext2D.Instance.PlaySFX("Miscellaneous", 0, false);
				ChangeWeaponTextureToNormal();
				semiScare = true;
				anim.SetTrigger(_SemiScare);
			}
		}

		public void StartToRun()
		{
			if (scared)
			{
				// Negating the x scale mirrors the sprite to face left before canRun starts the
				// Update run.
				base.transform.localScale = new Vector3(0f - base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
				anim.SetTrigger(_Run);
				canRun = true;
			}
		}

		public void EndSitScavengin()
		{
			// SplashLoots returning false plays the empty-box line; otherwise the found-loot line
			// plays, each by its own chance.
			if (!mySpot.lootBoxController.SplashLoots())
			{
				EmptyLootBoxTalk();
			}
			else
			{
				FindLootTalk();
			}
			anim.SetTrigger(_EndSitScavenge);
			UnselectSpot();
			AudioContext2D.Instance.StopOther();
		}

		public void EndStandScavenging()
		{
			if (!mySpot.lootBoxController.SplashLoots())
			{
				EmptyLootBoxTalk();
			}
			else
			{
				FindLootTalk();
			}
			// Same as EndSitScavengin, but it ends with the Hide trigger.
			anim.SetTrigger(_Hide);
			UnselectSpot();
			AudioContext2D.Instance.StopOther();
		}

		public void GoStartState()
		{
			hiding = true;
			base.transform.position = startPos;
			anim.SetTrigger(_InstantWalk);
			walkToHidingPos = true;
		}

		public void HurtEnemy()
		{
			TalkAfterAttack();
			if (attackHitEffect != null && mySpot.enemyController.hitEffectPlaceHolder != null)
			{
				attackHitEffect.gameObject.SetActive(true);
				attackHitEffect.position = mySpot.enemyController.hitEffectPlaceHolder.position;
			}
			// Damage is weapon power plus ability attack power; for example, 10 + 5 = 15.
			mySpot.enemyController.GetHurt(weaponManager.currentWeapon.power + myAbilities.efficentAttackPower, weaponManager.currentWeapon.speed);
			// A false return makes the weapon locked in save data and in memory, then switches to
			// the default weapon and its texture.
			if (!weaponManager.ConsumeWeaponStrength())
			{
				asgharContext.saveLoadService.SaveWeaponUnlocked(weaponManager.currentWeapon, false);
				asgharContext.saveLoadService.SaveCurrentWeapon(weaponManager.defaultWeapon.enName);
				weaponManager.currentWeapon.unlocked = false;
				weaponManager.SelectWeapon(weaponManager.defaultWeapon);
				weaponTexture = weaponManager.currentWeapon.texture;
				weaponMat.SetTexture("_MainTex", weaponTexture);
				AudioContext2D.Instance.PlaySFX("Miscellaneous", 2, false);
			}
			else
			{
				asgharContext.saveLoadService.SaveWeaponStrength(weaponManager.currentWeapon);
			}
			levelController.hudController.SetWeaponHealth(weaponManager.currentWeapon.uiSpr, weaponManager.currentWeapon.currentStrenght, weaponManager.currentWeapon.strenght);
			levelController.SetEnemiesCanInstantLookBack(false);
			levelController.SetEnemiesCanLookBack(true);
		}

		public void SetTarget(Transform target)
		{
			this.target = target;
			// Equal x positions give dir = -1.
			if (base.transform.position.x < target.position.x)
			{
				dir = 1;
			}
			else
			{
				dir = -1;
			}
		}

		public void SetCanMove()
		{
			canMove = true;
		}

		public void SetCantMove()
		{
			canMove = false;
		}

		public void SetHiding()
		{
			hiding = true;
		}

		public void SetUnHiding()
		{
			hiding = false;
			// Every call increments the level's unhiding count.
			levelController.IncreaseUnhidingCount();
		}

		/// <summary>
		/// Clears only the per-action flags; hiding, scared, runToExit, walkToHidingPos and
		/// selectedSpot are left as they are.
		/// </summary>
		public void ResetVariables()
		{
			canMove = false;
			attacking = false;
			scavenging = false;
			reachedTarget = false;
			justWalk = false;
			collideAliveEnemy = false;
			semiScare = false;
			collideAliveEnemy = false;
		}

		private void TalkAfterAttack()
		{
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value <= afterAttackTalkChance)
			{
				StartCoroutine("cTalkAfterAttack");
			}
		}

		private IEnumerator cTalkAfterAttack()
		{
			yield return new WaitForSeconds(0.3f);
			AudioContext2D.Instance.PlayDialog("Hooshi_TalkAfterAttack", AudioSelectType.Random, false);
		}

		public void WeaponSwingSound()
		{
			AudioContext2D.Instance.PlaySFX("WeaponSwing", weaponManager.currentWeapon.modelNumber, true);
		}

		private void TalkAfterEndMission()
		{
			AudioContext2D.Instance.PlayDialog("Hooshi_AtEndMission", AudioSelectType.Random, true);
		}

		private void TalkAfterRadioMission()
		{
			AudioContext2D.Instance.PlayDialog("Hooshi_EndRadioMission", AudioSelectType.Random, true);
		}

		/// <summary>
		/// Retries every coverTalkingInterval until one line plays. With chance 0.5 and interval 3,
		/// that is two tries, about 6 seconds, on average.
		/// </summary>
		private IEnumerator TalkInCover(float interval)
		{
			yield return new WaitForSeconds(interval);
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value <= coverTalkingChance)
			{
				AudioContext2D.Instance.PlayDialog("Hooshi_WhileInCover", AudioSelectType.Random, false);
			}
			else
			{
				StartCoroutine("TalkInCover", coverTalkingInterval);
			}
		}

		/// <summary>
		/// Like the other talk helpers, a roll at or below the chance plays one random dialog line.
		/// </summary>
		private void EmptyLootBoxTalk()
		{
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value <= emptyLootBoxTalkingChance)
			{
				AudioContext2D.Instance.PlayDialog("Hooshi_WhileLootBoxEmpty", AudioSelectType.Random, true);
			}
		}

		private void ScavengingTalk()
		{
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value <= scavengTalkingChance)
			{
				AudioContext2D.Instance.PlayDialog("Hooshi_WhileScavenging", AudioSelectType.Random, true);
			}
		}

		private void FindLootTalk()
		{
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value <= findLootTalkingChance)
			{
				AudioContext2D.Instance.PlayDialog("Hooshi_WhileFindLoot", AudioSelectType.Random, true);
			}
		}
	}
}
