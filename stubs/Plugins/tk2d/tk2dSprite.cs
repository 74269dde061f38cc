// Stand-in for 2D Toolkit's tk2dSprite: a sprite from a collection.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
}
