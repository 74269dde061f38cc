/*
 * Runs a jewel wheel. DoSpin allows one spin at a time, marks user data for saving and starts
 * coDoSpin. coDoSpin picks the prize up front, then turns the wheel along spinCurve until that
 * prize's duration runs out. The win is stored in the jewel field, which GetReward adds to
 * DataManager before Close resets the buttons and startSpin for the next spin.
 */
using UnityEngine;
using System.Collections;

public class SpinGame : SingletonMono<SpinGame> {
	public AnimationCurve spinCurve;
	public GameObject spin;
	
	private bool startSpin = false;
	
	public UIButton btnSpin;
	
	public GameObject btnReward;
	public UILabel amount;
	
	public UILabel rewardTitle;
	public UILabel spinTitle;
	
	public int jewel = 5;
	
	// Use this for initialization
	void Start () {
		spinTitle.text = Locale.Text("Spin!");
		rewardTitle.text = Locale.Text("Get Jewel:");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void DoSpin() {
		if(!startSpin) {
			Singleton<DataManager>.Instance.userData.SetNeedToSave();
			btnSpin.isEnabled = false;
			startSpin = true;
			StartCoroutine(coDoSpin());
		}
	}
	
	IEnumerator coDoSpin() {
		float sumTime = 0f;
		float seed = Random.Range(0f, 1f);
		
		int index = 0;
		int jewel = 5;
		
		// The seed gives these odds: 1.5% for 40, 1.5% for 35, 2% for 30, 2% for 25, 8% for 20,
		// 15% for 15 and 20% for 10; the remaining 50% keep index 0 and 5.
		if(seed < 0.015f) {
			index = 1;
			jewel = 40;
		} else if(seed < 0.03f) {
			index = 7;
			jewel = 35;
		} else if(seed < 0.05f) {
			index = 11;
			jewel = 30;
		} else if(seed < 0.07f) {
			index = 5;
			jewel = 25;
		} else if(seed < 0.15f) {
			index = 14;
			jewel = 20;
		} else if(seed < 0.3f) {
			index = 9;
			jewel = 15;
		} else if(seed < 0.5f) {
			index = 3;
			jewel = 10;
		}
		
		// The duration grows with the index, e.g. index 14 gives 5 + 0.56 = 5.56 seconds; index 0
		// gets a random time just under 5.
		float duration = 5f + (0.04f * index);
		if(index == 0) {
			duration = Random.Range(4.93f, 4.98f);
		}
		
		while(true) {
			sumTime += Time.deltaTime;
			
			float progress = sumTime / duration;
			float val = spinCurve.Evaluate(progress);
			float angle = (360 * val / duration) * 40f;
			float lastAngle = angle % 360;
			
			if(angle > 180) {
				angle -= 360;
			}
			
			// On the frame that reaches the duration, no rotation is applied, so the wheel rests
			// at the previous frame's angle.
			if(sumTime < duration) {
				Quaternion rotation = Quaternion.identity;
				rotation.eulerAngles = new Vector3(0, 0, angle);
				spin.transform.rotation = rotation;
			} else {
				// The local jewel shadows the field, and the prize is multiplied by 5 here, so a
				// 40 pays 200.
				this.jewel = jewel * 5;
				btnReward.SetActive(true);
				btnSpin.gameObject.SetActive(false);
				amount.text = this.jewel.ToString();
				break;
			}
			yield return null;
		}
	}
	
	public void GetReward() {
		Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, jewel);
		Singleton<DataManager>.Instance.userData.SetNeedToSave();
		Close();
	}
	
	public void Close() {
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupSpin/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
		btnReward.SetActive(false);
		btnSpin.gameObject.SetActive(true);
		btnSpin.isEnabled = true;
		startSpin = false;
	}
}
