using UnityEngine;

/// <summary>
/// A damage, heal or evade number (the Prefabs/Unit/Damage object) that rises above a unit and
/// goes after a second. CombatTextManager pushes overlapping ones apart while they show.
/// </summary>
public class CombatText : MonoBehaviour {
	#region Variables
	const float lifeTime = 1f;
	const float riseSpeed = 1f;

	public int index;
	float sumTime = 0f;
	#endregion

	#region MonoBehaviour functions
	void Update() {
		float deltaTime = GameManager.GetDeltaTime();
		SetCurPos(GetCurLocalPos() + Vector2.up * deltaTime * riseSpeed);

		sumTime += deltaTime;
		if (sumTime > lifeTime) {
			SingletonMono<CombatTextManager>.Instance.RemoveCombatText(this);
			Destroy(gameObject);
		}
	}
	#endregion

	#region Custom functions
	public void Show(Vector2 pos, CombatTextType combatTextType, int value) {
		transform.parent = SingletonMono<CombatTextManager>.Instance.transform;
		transform.position = pos;

		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if (combatTextType == CombatTextType.Damage) textMesh.text = value.ToString();
		else if (combatTextType == CombatTextType.Heal) textMesh.text = "+" + value;
		else textMesh.text = "Miss";

		SingletonMono<CombatTextManager>.Instance.AddCombatText(this);
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	public Vector2 GetCurLocalPos() {
		return transform.localPosition;
	}

	public void SetCurPos(Vector2 localPos) {
		transform.localPosition = localPos;
	}
	#endregion
}
