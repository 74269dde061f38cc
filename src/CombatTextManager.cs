/*
 * Tracks floating combat texts and pushes overlapping ones apart every frame. Each added text gets
 * an increasing index. In Update, for each pair that shares a parent and whose positions are
 * closer than 0.3, the lower-indexed (earlier) text moves upward at three units per second of game
 * time. Clear destroys every tracked object and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTextManager : SingletonMono<CombatTextManager> {
    #region Variables
    private int index;
    private float distance;
    private Vector2 pushPos = Vector2.zero;

    private List<CombatText> combatTextList = new List<CombatText>();
    #endregion

    #region MonoBehaviour functions
	void Start() {
	}

    void Update() {
        for (int i = 0; i < combatTextList.Count; i++) {
            CombatText t1 = combatTextList[i];
            // Destroyed Unity objects compare equal to null, so entries destroyed without
            // RemoveCombatText are skipped.
            if (t1 == null) continue;

            for (int j = 0; j < combatTextList.Count; j++) {
                CombatText t2 = combatTextList[j];
                if (t2 == null) continue;
                if (t1 == t2) continue;
                // Each pair is handled once, and the lower-indexed text is the one that moves.
                if (t1.index >= t2.index) continue;
                if (t1.transform.parent != t2.transform.parent) continue;

                distance = Vector2.Distance(t1.GetCurPos(), t2.GetCurPos());
                if (distance < 0.3f) {
                    pushPos = t1.GetCurLocalPos() + (Vector2.up * GameManager.GetDeltaTime() * 3f);
                    t1.SetCurPos(pushPos);
                }
            }
        }
    }
    #endregion

    #region Custom functions
    public void Clear() {
        for (int i = 0; i < combatTextList.Count; i++) {
            Destroy(combatTextList[i].gameObject);
        }

        combatTextList.Clear();
    }

    public void AddCombatText(CombatText ct) {
        // The counter wraps to zero before it can overflow; after a wrap, new texts get lower
        // indices than older ones.
        if (index >= int.MaxValue - 1) index = 0;
        ct.index = index++;
        combatTextList.Add(ct);
    }

    public void RemoveCombatText(CombatText ct) {
        combatTextList.Remove(ct);
    }
    #endregion
}
