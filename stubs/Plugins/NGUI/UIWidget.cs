// Stand-in for NGUI's widgets: UIWidget, UISprite and UILabel.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int height = 100;
}

public class UISprite : UIWidget {
	public string spriteName;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget {
	public string text = "";
}
