/*
 * Shows the outcome of a gold-bar bonus in two rows. The first row holds up to three entries from
 * the bonus result's drop list, placed at fixed x positions. The second row holds up to six
 * entries from the given drop dictionary, spaced by a horizontal positioner. Show loads one
 * instance, and OnShow registers it, fills both rows, adjusts the layout to the screen's aspect
 * ratio and plays a sound. OnHide clears the static instance so the window can be opened again.
 */
using System.Collections.Generic;
using UnityEngine;
using engine.unity;

public class GoldBarResultWindowParameters : WindowShowParameters
{
    public BonusResult result;
    public Dictionary<int, int> drop = new Dictionary<int, int>();

    public GoldBarResultWindowParameters(BonusResult br, Dictionary<int, int> d)
    {
        result = br;
        // The given dictionary replaces the empty default dictionary, so the second row shows
        // exactly what the caller passed.
        drop = d;
    }
}

[GameWindowParams(BaseGameWindowType.GOLD_BAR_RESULT_WINDOW)]

public class GoldBarResultWindow : BaseGameWindow
{
    public GameObject resultContainer;
    public GameObject resultContainer2;
    public GameObject pers;
    public GameObject glow;
    public GameObject glowLow;
    public GameObject buttonOk;
    public UILabel title;

    /// <summary>
    /// This stays null when the window is shown without parameters, and then neither row is filled.
    /// </summary>
    private GoldBarResultWindowParameters prms;

    public List<GoldBarResultItem> results = new List<GoldBarResultItem>();
    public List<GoldBarResultItem> results2 = new List<GoldBarResultItem>();

    /// <summary>
    /// OnShow sets this and OnHide clears it. Show returns early while it is set, so only one
    /// instance exists at a time.
    /// </summary>
    private static GoldBarResultWindow _instance = null;

    public static GoldBarResultWindow Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    public static void Show(GoldBarResultWindowParameters prms = null)
    {
        if (_instance != null)
            return;

        var wnd = Load("GoldBarResultWindow") as GoldBarResultWindow;
        // The window opens with no fader and without allowing touches outside it.
        wnd.Params.needFader = false;
        wnd.Params.allowTouchOutside = false;
        wnd.Params.queueType = WindowQueue.Type.New;
        wnd.InternalShow(prms);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
            return;

        _instance.Hide();
    }

    public override void OnShow()
    {
        base.OnShow();
        _instance = this;

        if (ShowParams != null)
            prms = ShowParams as GoldBarResultWindowParameters;
        
        if(prms != null)
        {
            // Both rows read from prms, so they must run after prms is assigned above.
            ShowResult();
            ShowResult2();
        }

        ScreenResolutionProcess();

        SoundsController.Play(AudioEvent.POKEMON_RESULT_WINDOW);

    }

    /// <summary>
    /// Fills at most three slots in the drop list's enumeration order, then centres the used ones:
    /// one entry sits at x 0, two sit at -200/200, and three sit at -360/0/360. An empty list
    /// matches no branch, so all three slots keep their prefab state.
    /// </summary>
    public void ShowResult()
    {
        var br = prms.result;

        Dictionary<int, int> drop = br.GetDropList();

        int i = 0;
        foreach (var d in drop)
        {
            if (i == 3)
                break;
            results[i].Init(d.Key, d.Value);
            i++;
        }

        if(i == 1)
        {
            results[1].gameObject.SetActive(false);
            results[2].gameObject.SetActive(false);

            var localPos = results[0].transform.localPosition;
            localPos.x = 0;
            results[0].transform.localPosition = localPos;
        }
        else if( i==2)
        {
            results[2].gameObject.SetActive(false);

            var localPos = results[0].transform.localPosition;
            localPos.x = -200;
            results[0].transform.localPosition = localPos;

            localPos = results[1].transform.localPosition;
            localPos.x = 200;
            results[1].transform.localPosition = localPos;
        }
        else if (i == 3)
        {
            var localPos = results[0].transform.localPosition;
            localPos.x = -360;
            results[0].transform.localPosition = localPos;

            localPos = results[1].transform.localPosition;
            localPos.x = 0;
            results[1].transform.localPosition = localPos;

            localPos = results[2].transform.localPosition;
            localPos.x = 360;
            results[2].transform.localPosition = localPos;
        }
    }

    /// <summary>
    /// Fills up to six slots, hides the rest, and hands the filled slots to the positioner with a
    /// gap that depends on the count. For example, four entries give distances [100, 100, 100, 0].
    /// One or six entries get a gap of 0.
    /// </summary>
    public void ShowResult2()
    {
        Dictionary<int, int> drop = prms.drop;
        int i = 0;
        foreach (var d in drop)
        {
            if (i == 6)
                break;
            results2[i].Init(d.Key, d.Value);
            i++;
        }

        // Unused slots are hidden, so three entries hide slots 3, 4 and 5.
        for (int j = i; j < 6; j++)
            results2[j].gameObject.SetActive(false);

        ObjectHorizontalPositioner ohp = resultContainer2.GetComponent<ObjectHorizontalPositioner>();
        // The arrays are rebuilt at the filled count, so the positioner only sees visible slots.
        ohp.objects = new GameObject[i];
        ohp.distance = new int[i];
        int dist = 0;
        if (i == 2)
            dist = 200;
        else if( i == 3)
            dist = 150;
        else if(i == 4)
            dist = 100;
        else if(i == 5)
            dist = 30;

        for (int j = 0; j < i; j++)
        {
            ohp.objects[j] = results2[j].gameObject;
            ohp.distance[j] = dist;
        }
        // The last object needs no gap after it. The guard keeps an empty drop from indexing -1.
        if (i > 0)
            ohp.distance[i-1] = 0;
    }

    private void ScreenResolutionProcess()
    {
        // The ratio is height over width, which suits a portrait layout. A 1200x1920 screen gives
        // 1.6 and takes the 16:10 branch. Ratios of 16:9 and above keep the prefab layout, and
        // ratios below 4:3 change nothing.
        var aspectRatio = (Screen.height * 1.0f) / (Screen.width * 1.0f);
        if (aspectRatio >= 1.7777778f)
        {
            //16x9
        }
        else if (aspectRatio >= 1.6f)
        {
            //16x10
            var cPos = resultContainer.transform.localPosition;
            // Only y is set on each object. The x and z values read from the current position are
            // kept.
            cPos.y = 70;
            resultContainer.transform.localPosition = cPos;

            cPos = resultContainer2.transform.localPosition;
            cPos.y = 472;
            resultContainer2.transform.localPosition = cPos;

            cPos = title.transform.localPosition;
            cPos.y = 762;
            title.transform.localPosition = cPos;

            cPos = buttonOk.transform.localPosition;
            cPos.y = -764;
            buttonOk.transform.localPosition = cPos;

            cPos = pers.transform.localPosition;
            cPos.y = -580;
            pers.transform.localPosition = cPos;

            cPos = glowLow.transform.localPosition;
            cPos.y = -658;
            glowLow.transform.localPosition = cPos;

            cPos = glow.transform.localPosition;
            cPos.y = -396;
            glow.transform.localPosition = cPos;
        }
        else if (aspectRatio >= 1.3333334f)
        {
            //4x3
            var cPos = resultContainer.transform.localPosition;
            cPos.y = 410;
            resultContainer.transform.localPosition = cPos;
            // In the 4:3 band both rows are scaled to 0.82 and the title to 0.85, so the content
            // fits the shorter screen.
            resultContainer.transform.localScale = new Vector3(0.82f, 0.82f, 0.82f);

            cPos = resultContainer2.transform.localPosition;
            cPos.y = 100;
            resultContainer2.transform.localPosition = cPos;
            resultContainer2.transform.localScale = new Vector3(0.82f, 0.82f, 0.82f);

            title.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            cPos = title.transform.localPosition;
            cPos.y = 648;
            title.transform.localPosition = cPos;

            cPos = buttonOk.transform.localPosition;
            cPos.y = -633;
            buttonOk.transform.localPosition = cPos;

            cPos = pers.transform.localPosition;
            cPos.y = -547;
            pers.transform.localPosition = cPos;

            cPos = glowLow.transform.localPosition;
            cPos.y = -617;
            glowLow.transform.localPosition = cPos;
        }
    }


    public override void OnHide()
    {
        // The static instance is cleared before base.OnHide, so Show can load a new window
        // afterwards.
        _instance = null;
        base.OnHide();
    }

    public void OnCompleteClick()
    {
        Hide();
        
        // The window is hidden before the map screen is shown.
        MapScreen.Get.Show();
    }
}
