/*
 * A map trap that shows faintly at alpha 0.1, or at 0.5 under the ShowTrap buff. On player contact
 * it reports its type to MapControl and plays a particle burst. _trap_on lets it fire once per
 * contact until OnLeavePlayer clears it.
 */
using UnityEngine;
using System.Collections;

public class MapTrapControl : MapItemControlBase {
	public eTrapType _type;
	public GameObject _trap_show_part;
	public UITexture _trap_base;
	public float _trap_show_duration = 0.5f;

	// Use this for initialization
	void Start () {
		base.Start();
		_trap_show_part.SetActive(false);
		RefreshShowState();
	}
	
	// Update is called once per frame
	void Update () {
		CustomUpdate();
	}

	public void RefreshShowState()
	{
		if (MapBuffManager.Instance.HasBuff (eMapBuffType.ShowTrap)) {
			_trap_base.alpha = 0.5f;
		} else {
			_trap_base.alpha = 0.1f;
		}
	}

	bool _trap_on = false;
	protected override void OnMeetPlayer ()
	{
		if (!_trap_on) {
			_trap_on = true;
			StartCoroutine(ShowTrap());
		}
	}

	IEnumerator ShowTrap()
	{
		// 显示碰到陷阱
		MapControl.Instance.OnMeetTrap(_type);
		TweenAlpha.Begin (_trap_base.gameObject, 0.25f, 0.5f);
		_trap_show_part.SetActive(true);
		ParticleSystem[] pss = _trap_show_part.GetComponentsInChildren<ParticleSystem> ();
		if (pss.Length > 0) {
			foreach (ParticleSystem ps in pss) {
				ps.enableEmission = true;
			}
		}

		yield return new WaitForSeconds(_trap_show_duration);

		// Emission stops first, and the extra 0.5 s lets live particles finish before the part is
		// hidden.
		if (pss.Length > 0) {
			foreach (ParticleSystem ps in pss) {
				ps.enableEmission = false;
			}
			yield return new WaitForSeconds(0.5f);
		}

		_trap_show_part.SetActive(false);

		// The base fades back to faint only without the buff, so under ShowTrap it stays at 0.5.
		if (!MapBuffManager.Instance.HasBuff (eMapBuffType.ShowTrap)) {
			TweenAlpha.Begin (_trap_base.gameObject, 0.25f, 0.1f);
		}
	}

	protected override void OnLeavePlayer ()
	{
		_trap_on = false;
	}
}
