/*
 * Controls the player ball. Each physics step, FixedUpdate casts short rays down, left and right
 * and passes any hit to CheckHit. CheckHit uses the collider tag, the platform's current color and
 * the super state to decide whether to break the platform, bounce, recolor or end the level. The
 * fields m_ComboTimes and m_HitPlatTimes carry the combo state across CheckHit and HitPlatAndJump.
 * Awake must cache the Rigidbody before the sleep setter runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Ball : MonoBehaviour {
	public static Ball Instance;
	
	[SerializeField]
	private Animator m_Animator;
	[SerializeField]
	private MeshRenderer m_Mesh;
	[SerializeField]
	private Particle m_Bomb;
	[SerializeField]
	private TrailRenderer m_Tail;
	[SerializeField]
	private GameObject m_SuperParticle;

	[SerializeField]
	private GameObject m_SuperBombParticle;

	/// <summary>
	/// Ray length used in FixedUpdate; colliders farther than this from the ball's center are not
	/// checked.
	/// </summary>
	private float m_HitDistance = .42f;
	private RaycastHit m_Hit;
	private Rigidbody m_Rigidbody;
	/// <summary>
	/// Counts bounces on white platforms since the last pass; a pass resets it to 0.
	/// </summary>
	private int m_HitPlatTimes;
	/// <summary>
	/// Combo level, capped at 6, so the sound played is one of "combo_2" to "combo_8".
	/// </summary>
	private int m_ComboTimes;
	/// <summary>
	/// Set by StartToDrop and cleared only by the sleep setter, so a second call before the ball is
	/// put to sleep does nothing.
	/// </summary>
	private bool m_isDropping;

	private Color m_Color = Color.white;
	public Color color {
		get { return m_Color; }
		// Tints the mesh and the trail; the trail fades from this color to the same color with
		// zero alpha.
		set {
			if (m_Color == value) { return; }
			m_Color = value;
			m_Mesh.material.SetColor("_EmisColor", m_Color);
			m_Tail.startColor = m_Color;
			Color endColor = new Color(m_Color.r, m_Color.g, m_Color.b, 0);
			m_Tail.endColor = endColor;
			m_Mesh.material.color = m_Color;
		}
	}

	public void StartToDrop()
	{
		if(m_isDropping) { // 正在下落就忽略
			return;
		}
		m_isDropping = true;

		// The sleep setter must run before AddForce, because it turns off isKinematic and a
		// kinematic body ignores forces.
		sleep = false;
		m_Animator.SetTrigger("HitPanelTrigger");

		m_Rigidbody.Sleep();
		m_Rigidbody.velocity = Vector3.zero;

		m_Rigidbody.WakeUp();
		m_Rigidbody.AddForce(Vector3.up * 500);

		if(Model_CameraController.Instance.showVibrance) {
			MobileManager.EventLabel("unlock_8", "unlock_8");
		}
		if(Model_CameraController.Instance.showBloom) {
			MobileManager.EventLabel("unlock_15", "unlock_15");
		}
		if(Model_CameraController.Instance.showPixelate) {
			MobileManager.EventLabel("unlock_30", "unlock_30");
		}
	}	

	public float jumpForce;

	/// <summary>
	/// Setting true makes the body kinematic, stops it and hides the trail. The getter reads the
	/// physics sleep state, which can differ from the last value assigned.
	/// </summary>
	public bool sleep {
		get { return m_Rigidbody.IsSleeping(); }
		set { 
			if (m_Tail != null) m_Tail.gameObject.SetActive(!value);
			if (value) { 
				m_Rigidbody.Sleep();
				m_Rigidbody.velocity = Vector3.zero;
				m_isDropping = false;
			} else {
				m_Rigidbody.WakeUp();
			}
			m_Rigidbody.isKinematic = value;
		}
	}

	private void Awake () {
		Instance = this;
		m_Rigidbody = GetComponent<Rigidbody>();
		sleep = true;
	}

	private void Start() {
		AudioController.Play ("music");
	}

	void StartGame() {

	}

	public void Init () {
		m_HitPlatTimes = 0;
		m_ComboTimes = 0;
		m_Bomb.gameObject.SetActive(false);
		m_Rigidbody.Sleep ();

		m_SuperParticle.SetActive(PlatChange.GetInstance().isSuper);
	}

	/// <summary>
	/// 超级效果通过坑
	/// </summary>
	bool SuperPass(Plat plat) {
		PlatChange platChange = PlatChange.GetInstance();
		// 超级效果时直接踩坑
		if(GameManager.mainLogic.passPlatWithOutStop >= 3 || platChange.isSuper) {
			if(platChange.isUnlimited && !platChange.isSuper && GameManager.mainLogic.passPlatWithOutStop >= 3) {
				platChange.passNum ++;
			}
			AudioController.Play("superJump");	

			GameManager.camera2D.Shake(false);

			plat.platColor = m_Color;
			plat.triggerColor = m_Color;
			plat.ActiveDrop();

			return true;
		}

		return false;
	}

	// 激活超级效果
	public void ActiveSuper (bool active) {
		m_SuperParticle.SetActive(active);
		if (active) {
			StartCoroutine (StopAndShowSuperBomb ());
		} else {
			m_SuperBombParticle.SetActive (false);
		}
	}

	/// <summary>
	/// Uses realtime waits so the 0.2 s and 0.5 s pauses are not stretched by the timeScale of 3.5
	/// set at the end. That speed-up stays until the finish platform restores
	/// GameManager.value.timeScale.
	/// </summary>
	IEnumerator StopAndShowSuperBomb () {
		m_Rigidbody.useGravity = false;
		m_Rigidbody.Sleep ();
		m_Rigidbody.velocity = Vector3.zero;

		AudioController.Play("changeSuper");
		yield return new WaitForSecondsRealtime(.2f);
		m_SuperBombParticle.SetActive (true);

		// 震动
		GameManager.camera2D.Shake(true, true);

		yield return new WaitForSecondsRealtime(.5f);
		m_Rigidbody.useGravity = true;
		m_Rigidbody.WakeUp ();

		yield return new WaitForSecondsRealtime(.5f);
		// 加速通关
		Time.timeScale = 3.5f;
	}

	public void ShowHitEffect (RaycastHit hit) {
		// 清除尾巴效果
		if (m_Tail != null) {
			m_Tail.Clear ();
		}

		// Places the effect 1.2 units above the hit object's origin, at the x and z of the hit
		// point.
		float Y = hit.transform.position.y + 1.2f;
		m_Bomb.transform.position = new Vector3(hit.point.x, Y, hit.point.z);
		m_Bomb.Show (m_Color);

		AudioController.Play ("hitPlat");
	}

	private void PassLevel(bool isPass) {
		m_HitPlatTimes = 0;
		m_ComboTimes = 0;
		PlatChange.GetInstance().superEnergy = 0;
		GameManager.mainLogic.GameOver(isPass);
	}

	/// <summary>
	/// bySide is true for the left and right rays. The finish tag is checked before the super
	/// state, so it always ends the level.
	/// </summary>
	void CheckHit (RaycastHit hit, bool bySide) {
		Plat targetPlat = hit.collider.GetComponent<Plat>();
		if (targetPlat != null && targetPlat.isFall) {
			return;
		}

		// 如果是特殊的边, 需要找到平台
		if(targetPlat == null) {
			// Side colliders carry a PlatHit that points back to their platform.
			PlatHit platHit = hit.collider.GetComponent<PlatHit>();
			if (platHit != null && targetPlat == null) {
				targetPlat = platHit.plat;
			}
		}

		string tag = hit.collider.tag;

		// 终点
		if (tag == "FinishPlat") {
			Time.timeScale = GameManager.value.timeScale;
			ShowHitEffect(hit);
			PassLevel(true);
			return;
		}

		if(!PlatChange.GetInstance().isSuper) {
			switch(tag) {
				case "SuperSpeed":
					// The item component sits two levels above the hit collider.
					Model_SuperSpeedItem superSpeed = hit.transform.parent.parent.GetComponent<Model_SuperSpeedItem>();
					superSpeed.Hide();
					superSpeed.plat.ActiveDrop();
					PlatChange.GetInstance().superEnergy = 999;
				return;

				case "Plat":
					// Example: after four white bounces m_HitPlatTimes is 4, so this pass resets
					// the combo to 0 and plays "combo_2".
					if (m_HitPlatTimes <= 3) { 
						m_ComboTimes ++;
					} else { 
						m_ComboTimes = 0;
					}

					if (m_ComboTimes >= (6)) m_ComboTimes = 6;
					m_HitPlatTimes = 0;
					AudioController.Play ("combo_" + (m_ComboTimes + 2));

					targetPlat.ActiveDrop();

					GameManager.mainLogic.PassPlat();
				return;

				default:
					if(targetPlat == null || targetPlat.isFall) { // 如果板子已经下落了
						return;
					}

					if (bySide && targetPlat != null) {
						CheckBallIsJump(hit, targetPlat);
						return;
					}
				break;
			}
		}

		// In normal mode, this is reached only for an untagged hit from the downward ray on a
		// platform that has not fallen. In super mode, any platform that has not fallen is broken
		// here.
		if(!PlatChange.GetInstance().isSuper) {
			CheckBallIsJump(hit, targetPlat);
		} else if(targetPlat != null && !targetPlat.isFall) {
			PlatChange.GetInstance().passNum++;
			AudioController.Play("superJump");	
			GameManager.camera2D.Shake(false);
			targetPlat.platColor = m_Color;
			targetPlat.triggerColor = m_Color;
			targetPlat.ActiveDrop();

			if (m_HitPlatTimes <= 3) { 
				m_ComboTimes ++;
			} else { 
				m_ComboTimes = 0;
			}

			m_HitPlatTimes = 0;

			if (m_ComboTimes >= (6)) m_ComboTimes = 6;
			AudioController.Play ("combo_" + (m_ComboTimes + 2));

			GameManager.mainLogic.PassPlat();

			// 超级效果倒数-
			if(PlatChange.GetInstance().superEnergy <= 0) {
				PlatChange.GetInstance().isSuper = false;
				Jump();
			}
		}
	}

	void CheckBallIsJump (RaycastHit hit, Plat plat) {
		// The collider must have a PlatHit. Same color drops the platform as a pass, white bounces
		// without a pass and repaints, cyan changes the ball color and passes, and any other color
		// fails the level.
		Color collideColor = hit.collider.GetComponent<PlatHit>().currentColor;
		bool sameColor = collideColor == color;

		if(sameColor) { // 如果能通过这个板则下落
			if(plat != null && !plat.isFall) {
				// 进入洞内时 先把板子颜色变化 再通过
				plat.ActiveDrop();
				HitPlatAndJump(hit);
			}
		} else if(collideColor == Color.white) {
			HitPlatAndJump(hit, false);

			plat.ChangeWhitePlat(color, hit.transform.parent);
		} else if(collideColor == Color.cyan) { // 变色瓷砖
			ChangeBallColor();
			plat.ActiveDrop();
			HitPlatAndJump(hit);
		} else {
			// 不是白色 也不是同级的话显示死亡界面
			ShowHitEffect(hit);
			PassLevel(false);
		}
	}

	/// <summary>
	/// Picks a random level color other than the current one. The level needs at least one such
	/// color, otherwise the list is empty and indexing it throws.
	/// </summary>
	void ChangeBallColor () {
		// 换颜色
		Color[] colors = GameManager.mainLogic.levelColors;
		List<Color> list = new List<Color>();
		int length = colors.Length;
		while(length > 0) {
			length --;
			if(colors[length] !=color) {
				list.Add(colors[length]);
			}
		}

		// The integer Random.Range excludes its upper bound, so every list index can be chosen.
		color = list[Random.Range (0, list.Count)];	
	}

	/// <summary>
	/// isPass false counts a white bounce and leaves the combo level unchanged.
	/// </summary>
	void HitPlatAndJump (RaycastHit hit, bool isPass = true) {

		ShowHitEffect (hit);
		if (isPass) {
			if (m_HitPlatTimes <= 3) { 
				m_ComboTimes ++;
			} else { 
				m_ComboTimes = 0;
			}

			if (m_ComboTimes >= (6)) m_ComboTimes = 6;
			m_HitPlatTimes = 0;
			GameManager.mainLogic.PassPlat();
		} else {
			m_HitPlatTimes ++;
		}

		AudioController.Play ("combo_" + (m_ComboTimes + 2));

		Jump ();
	}

	void Jump() {
		m_Animator.SetTrigger("HitPanelTrigger");

		// Clearing velocity between Sleep and WakeUp keeps the fall speed from weakening the
		// bounce force of jumpForce times 70.
		m_Rigidbody.Sleep ();

		m_Rigidbody.velocity = Vector3.zero;
		m_Rigidbody.WakeUp ();

		m_Rigidbody.AddForce(Vector3.up * jumpForce * 70);
	}

	void FixedUpdate () {
		if(!GameManager.mainLogic.gameOver) {
			// m_Hit is reused, so one step can run CheckHit up to three times.
			Ray ray = new Ray(transform.position, Vector3.down);
			if (Physics.Raycast(ray, out m_Hit, m_HitDistance)) {
				CheckHit (m_Hit, false);
			}

			ray = new Ray(transform.position, Vector3.left);
			if (Physics.Raycast(ray, out m_Hit, m_HitDistance)) {
				CheckHit (m_Hit, true);
			}
			ray = new Ray(transform.position, Vector3.right);
			if (Physics.Raycast(ray, out m_Hit, m_HitDistance)) {
				CheckHit (m_Hit, true);
			}
		}

		// 控制最大下落速度, 
		float maxSpeed = GameManager.value.ballFallMaxSpeed;

		// Also sets x and z to zero, so the ball moves only vertically, even after game over.
		m_Rigidbody.velocity = new Vector3(0, Mathf.Clamp(m_Rigidbody.velocity.y, -maxSpeed, maxSpeed), 0);
	}
}
