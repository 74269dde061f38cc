/*
 * Static helpers used across the game: squared 2D distances between units, bullets and objects,
 * and prefab instantiation from Resources paths built from a GamePrefabType. It also applies
 * layer, activation and destruction to a Transform's children, runs a coroutine that eases a
 * sprite's height down, and wires NGUI click events. Time strings in yyyy-MM-dd HH:mm:ss form are
 * compared against the local clock. Showing a popup also sets the static isShowSystemPopup flag.
 */
using UnityEngine;
using System;

public static class Util
{

	// 定义一个普通的静态方法。
	public static float SqrDistance(Unit a, Unit b)
	{
        // Uses only x and y and skips the square root, so callers compare against squared ranges.
        // For example, (0,0) and (3,4) give 25.
        return (b.GetCurPos().x - a.GetCurPos().x) * (b.GetCurPos().x - a.GetCurPos().x) + (b.GetCurPos().y - a.GetCurPos().y) * (b.GetCurPos().y - a.GetCurPos().y);
	}

    public static float SqrDistance(Bullet a, Unit b)
    {
        return (b.GetCurPos().x - a.GetCurPos().x) * (b.GetCurPos().x - a.GetCurPos().x) + (b.GetCurPos().y - a.GetCurPos().y) * (b.GetCurPos().y - a.GetCurPos().y);
    }

    public static float SqrDistance(Unit a, GameObject b)
    {
        return (b.transform.position.x - a.GetCurPos().x) * (b.transform.position.x - a.GetCurPos().x) +
            (b.transform.position.y - a.GetCurPos().y) * (b.transform.position.y - a.GetCurPos().y);
    }

    /// <summary>
    /// Builds a path relative to a Resources folder from the prefab type. Only Tile, Effect and UI
    /// use prefabName.
    /// </summary>
    public static GameObject CreateGameObject(GamePrefabType prefabType, string prefabName="")
    {
        string path = "Prefabs/" + prefabType.ToString();
        if (prefabType == GamePrefabType.Tile)
        {
            // Grounds.CreateTiles() 中，地块名称是小写字母
            // 工程中，地块预设名称为大写字母。需要修改第一个字母。
            prefabName = char.ToUpper(prefabName[0]) + prefabName.Substring(1);
            // For example, the Tile type with the name "grass" gives "Prefabs/Tile/TileGrass".
            path += "/Tile" + prefabName;
        }
        else if (prefabType == GamePrefabType.Unit)
        {
            path += "/Unit";
        }
        else if (prefabType == GamePrefabType.CombatText)
        {
            // Replaces the whole path rather than appending to the type folder.
            path = "Prefabs/Unit/Damage";
        }
        else if (prefabType == GamePrefabType.Bullet)
        {
            path += "/Bullet";
        }
        else if (prefabType == GamePrefabType.Effect)
        {
            path = "Prefabs/Effect/" + prefabName;
        }
        else if (prefabType == GamePrefabType.UI)
        {
            path = "Prefabs/UI/" + prefabName;
        }
        else
        {
            // Circle 等，没有在子文件夹中管理
            path = "Prefabs/Effect/" + prefabType.ToString();
        }

        // A failed load or a non-GameObject asset leaves go null, which is only logged.
        GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path)) as GameObject;
        if (go == null)
            Debug.Log("Error CreateGameObject, path:"+ path);

        if (prefabType == GamePrefabType.Unit)
        {
            // Only Unit instances are forced active. Every other type keeps the prefab's saved
            // active state.
            go.SetActive(true);
        }

        return go;
    }

    /// <summary>
    /// 设置 Layer 遮罩
    /// </summary>
    public static void SetLayer(Transform parent, LayerType lt)
    {
        // Changes only descendants. The parent's own layer is left as it is.
        foreach (Transform child in parent)
        {
            child.gameObject.layer = (int)lt;
            Util.SetLayer(child, lt);
        }
    }

    public static void DestroyChild(Transform parent, bool recurrence = false)
    {
        foreach (Transform child in parent)
        {
            // Unity defers destruction to the end of the frame, so recursing into a child just
            // marked for destruction still reaches its children.
            UnityEngine.Object.DestroyObject(child.gameObject);
            // 递归真删除
            if (recurrence)
                DestroyChild(child, true);
        }
    }

    /// <summary>
    /// 设置 孩子节点的显示状态
    /// </summary>
    /// <param name="recurrence">是否设置子孩子节点</param>
    public static void SetActiveChild(Transform parent, bool active, bool recurrence = false)
    {
        foreach (Transform child in parent)
        {
            // The parent's own active state is unchanged. Without recurrence, grandchildren keep
            // their own flags.
            child.gameObject.SetActive(active);
            // 递归设置active
            if (recurrence)
                SetActiveChild(child, active, true);
        }
    }

    // 逐帧改变 Sprite 高度为 height，运行时间 runTime 秒。
    public static System.Collections.IEnumerator UIWidgetHeightSizeTo(UISprite sprite, int height, float runTime)
    {
        // This is the total shrink amount. A sprite of height 100 with target 60 gives 40.
        float oldValue = sprite.height - height;
        float time = 0f;
        float startValue = 0f;
        float diffValue = 0f;
        float valueResult = 0f;
        float valueOldTemp = 0f;

        while (true)
        {
            if (time < runTime)
            {
                time += Time.deltaTime;

                // Gives the eased cumulative shrink, from 0 toward oldValue as time approaches
                // runTime.
                valueResult = Interpolate.EaseInOutCubic(startValue, oldValue, time / runTime);

                // This frame's increment is the difference between this frame's cumulative value
                // and the previous one.
                diffValue = valueResult - valueOldTemp;
                valueOldTemp = valueResult;

                valueResult = diffValue;

                // Height drops by one unit on each frame whose eased increment exceeds one, and
                // never by more than one unit per frame.
                if (valueResult > 1f)
                {
                    sprite.height = sprite.height - 1;

                    valueResult -= 1f;
                }
                // Resumes next frame when run through StartCoroutine. The loop ends once the
                // accumulated time reaches runTime.
                yield return null;
            }
            else
            {
                break;
            }
        }

    }

    // 转换 float 为自定义格式字符串
    public static string ToString(float f)
    {
        // Rounds to two decimals, so 3.14159 becomes "3.14".
        return string.Format("{0:F2}", f); 
    }

    // 提示框是否正在显示
    public static bool isShowSystemPopup = false;

    /// <summary>
    /// 为所有 ClickButton 预设，添加点击事件，传递自己到回调函数。
    /// </summary>
    public static void AddClickEventToUIManager(GameObject sender, string callback)
    {
        // 新建代理，调用 UIManager 上的方法，传递 btn 预设。
        EventDelegate ed = new EventDelegate(SingletonMono<UIManager>.Instance.gameObject.GetComponent<UIManager>(), callback);

        // 传递参数
        EventDelegate.Parameter p = new EventDelegate.Parameter();

        // 设置 GameObject 对象，用于接收参数。如果没有设置会得到 null。
        p.obj = sender;

        // parameters 必须初始化。
        ed.parameters[0] = p;

        // 参数对象的类型，必须设置，不设置会出错。
        p.expectedType = typeof(GameObject);

        // 注册事件，当 onClick 按钮点击的时候发生。
        EventDelegate.Add(sender.GetComponent<UIButton>().onClick, ed);
    }

    /// <summary>
    /// 事件委托，为 Grid 添加 Click
    /// </summary>
    public static void AddClickEvent(GameObject sender, string callback)
    {
        // 新建代理，调用父节点 UnitItem 上的方法。
        EventDelegate ed = new EventDelegate(sender.transform.parent.GetComponent<UnitItem>(), callback);
        // 注册事件，当 onClick 按钮点击的时候发生。
        EventDelegate.Add(sender.GetComponent<UIButton>().onClick, ed);
    }

    // 时间转换程字符串
    public static string Now()
    {
        // 字符串中的 HH、mm 和 ss 都区分大小写。  
        return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    // 获取剩余时间字符串
    public static string GetDiffTime(string time, int totalSec)
    {
        // Formatting and reparsing Now() truncates the current time to whole seconds.
        DateTime now = DateTime.Parse(Now());
        DateTime then = DateTime.Parse(time);
        TimeSpan diff;
        diff = now - then;

        // The remaining time counts from Global.AD_SHOW_DELAY_TIME. If that is 300 and 170 seconds
        // have passed, 130 remain and the result is 2 minutes and 10 seconds with localized unit
        // texts. A negative value takes the seconds branch.
        int remainSec = Global.AD_SHOW_DELAY_TIME - (int)diff.TotalSeconds; 
        if (remainSec < 60)
        {
            return remainSec.ToString() + Locale.Text("s");
        }
        else
        {
            return string.Format("{0}{2} {1}{3}", remainSec / 60, remainSec % 60, Locale.Text("m"), Locale.Text("s"));
        }

    }

    // 获取两个时间字符串之间的差（秒）
    public static int GetDiffSec(string time)
    {
        DateTime now = DateTime.Parse(Now());
        DateTime then = DateTime.Parse(time);
        TimeSpan diff = now - then;
        // The cast truncates toward zero. A time in the future gives a negative count.
        return (int)diff.TotalSeconds;
    }

    // 距 time 是否已超过 totalSec 秒
    public static bool IsOverTime(string time, int totalSec)
    {
        DateTime now = DateTime.Parse(Now());
        DateTime then = DateTime.Parse(time);
        TimeSpan diff;
        diff = now - then;

        // The comparison is strict, so exactly totalSec seconds still returns false.
        if (diff.TotalSeconds > totalSec)
        {
            return true;
        }
        return false;
    }
    public static void ShowPopup(SystemPopupType pt, string description = "")
    {
        GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/PopupSystem")) as GameObject;
        // The leading slash makes Find match only a root object named "UI Root", and the popup is
        // parented under it.
        go.transform.parent = GameObject.Find("/UI Root").transform;

        PopupSystem p = go.GetComponent<PopupSystem>();

        p.ShowPopup(pt, description);
        // The shared flag is set only after the popup's ShowPopup has run.
        Util.isShowSystemPopup = true;
    }
}
