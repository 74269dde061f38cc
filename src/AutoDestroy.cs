using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Adds up frame time; the object is destroyed on the first frame after autoDestroyTime
        // seconds have passed.
        if (sumTime < autoDestroyTime)
        { 
            sumTime += Time.deltaTime;
        }
        else
        {
            Object.DestroyObject(gameObject);
        }
	}

    private float sumTime = 0;
    public float autoDestroyTime = 3f;
}
