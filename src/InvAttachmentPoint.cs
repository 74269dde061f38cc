using UnityEngine;

/// <summary>
/// Attaching items to this script will result in them being instantiated under this gameObject.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified item.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the current prefab again keeps the existing child. Passing null destroys the
		// child without creating a new one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				GameObject.Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				Transform ct = mChild.transform;
				// The local transform is reset after parenting, so the child sits exactly on the
				// attachment point at unit scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
