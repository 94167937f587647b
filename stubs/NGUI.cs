// Stand-in for the NGUI interface kit: widgets, buttons, button messages, grids, scroll views and
// drag and drop, with the members the scripts use.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

/// <summary>As in the kit, a disabled button turns its collider off, so no press reaches it.</summary>
public class UIButton : MonoBehaviour
{
	bool on = true;
	public bool isEnabled
	{
		get => collider ? collider.enabled : on;
		set { on = value; if (collider) collider.enabled = value; }
	}
}

public class UIImageButton : UIButton { }

/// <summary>A press (OnClick) sends functionName to target with the pressed object.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (collider && !collider.enabled) return;
		(target ? target : gameObject).SendMessage(functionName, gameObject);
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Lays its children out in a column, one cell apart, on the update after repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public float cellHeight = 100;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		for (var i = 0; i < transform.childCount; i++) transform.GetChild(i).localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}

/// <summary>Dropping the dragged item on a surface (or on nothing) calls OnDragDropRelease; a disabled item does not drag.</summary>
public class UIDragDropItem : MonoBehaviour
{
	public void Drop(GameObject surface) { if (enabled) OnDragDropRelease(surface); }
	protected virtual void OnDragDropRelease(GameObject surface) { }
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin with unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
