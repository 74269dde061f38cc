/*
 * Creates effect prefabs through Util.CreateGameObject. They go either at a world position under
 * effectContainer, or onto a given transform at a fixed local offset.
 */
using UnityEngine;

public class EffectManager : SingletonMono<EffectManager> {

    public GameObject effectContainer;

	void Start () {
    }

	void Update () {
    }

    public void CreateEffect(Vector2 pos, string effect) {
        GameObject go = Util.CreateGameObject(GamePrefabType.Effect, effect);
        go.transform.position = pos;
        // The world position is set before parenting, and assigning transform.parent keeps that
        // world position.
        go.transform.parent = effectContainer.transform;
    }

    public void CreateEffect(Transform parent, EffectType et) {
        GameObject go = Util.CreateGameObject(GamePrefabType.Effect, et.ToString());
        go.transform.parent = parent;
        go.transform.localPosition = new Vector2( 0.04000004f, -0.2799999f);
        
    }
}
