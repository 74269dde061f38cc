/*
 * Shows one skill slot in battle. Update redraws the cooldown fill, the rounded-up seconds left
 * and an Auto tag every frame from skillData. SetSkillData moves the readySkillEvent subscription
 * from the old data to the new, so only the current skill triggers the ready flash. That flash is
 * a one-second grow-and-fade-in on iconReady played by coReadySkill, and skills that auto-cast
 * skip it.
 */
using UnityEngine;
using System.Collections;

public class SkillSlotButton : MonoBehaviour {
	
	public UISprite iconBG;
	public UISprite icon;
	public UISprite iconReady;
	public UILabel autoTitle;
	public UILabel remainCooltime;
	
	public SkillDataInfo skillData;
	IEnumerator ieReadySkill;

	void Start() {
		Util.AddClickEventToUIManager(this.gameObject, "OnClickSkillSlot");
	}
	
	void Update() {
		// Nothing is drawn until SetSkillData has run.
		if(skillData == null)
			return;
		
		if(!skillData.CanUseSkill()) {
			// fillAmount follows the elapsed cooldown ratio; the number rounds up, so 0.2s left
			// shows 1.
			icon.fillAmount = skillData.GetElapsedCoolTimeRatio();
			remainCooltime.text = Mathf.CeilToInt(skillData.GetRemainCoolTime()).ToString();
		} else {
			icon.fillAmount = 1f;
			remainCooltime.text = "";
		}
		
		autoTitle.text = "";
		if(skillData.autoCast)
			autoTitle.text = "Auto";
	}
	
	public void SetSkillData(SkillDataInfo data) {
		if(skillData != null)
			skillData.readySkillEvent -= OnReadySkillEvent;
		skillData = data;
		skillData.readySkillEvent += OnReadySkillEvent;
		UpdateItem();
	}
	
    void OnReadySkillEvent() {
    	if(skillData.autoCast)
    		return;
        
        // A new ready event stops the running flash and starts over from zero, so flashes never
        // overlap.
        if(ieReadySkill != null) {
            StopCoroutine(ieReadySkill);
        }
        ieReadySkill = coReadySkill();
        StartCoroutine( ieReadySkill );
    }
	
	IEnumerator coReadySkill() {
        float sumTime = 0f;
        
        Color color = iconReady.color;
        iconReady.gameObject.SetActive(true);

        float duringTime = 1f;
        while(true) {
            yield return null;
            if(sumTime < duringTime) {
                sumTime += Time.deltaTime;
                // Scale and alpha grow together; at sumTime 0.5 the icon is 1.5 times its size
                // with alpha 0.5. The last growing frame can pass 1 slightly before the next frame
                // resets it.
                iconReady.transform.localScale = new Vector3(1f + sumTime, 1f + sumTime, 1f);
                iconReady.color = new Color(color.r, color.g, color.b, sumTime / duringTime);
            } else {
                iconReady.transform.localScale = new Vector3(1f, 1f, 1f);
                iconReady.color = color;
                iconReady.gameObject.SetActive(false);
                break;
            }
        }
    }
	
	public void UpdateItem() {
		iconBG.spriteName = skillData.detailInfo.icon;
		icon.spriteName = skillData.detailInfo.icon;
		iconReady.spriteName = skillData.detailInfo.icon;
	}
}
