/*
 * Runs a mining mini-game in which the player aims the view at gold cubes from a prefab and swings
 * a pick to bite them until every cube is destroyed. OnShow calls Init, which loads the prefab,
 * gives each cube a random durability from the sorted bar data and prepares a pool of drop
 * animations. Each frame LateUpdate decides whether the target is close enough to the centre to
 * bite and feeds the arrow offsets. With a gyroscope, Update handles taps; without one,
 * OnPickClick does. Cubes report back through OnBarDestroy, which collects drops and, once none
 * remain, leads to Win.
 */
using UnityEngine;
using System;

public class UIGoldBar : UIAR
{
	public UILabel pickText;
	public GameObject ButtonNoPick;
	public PixelmonArrowController pixelmonArrowController;

	public GameObject dropAnimation;
	public UIWidget dropContainer;

	public UILabel adsText;
	public GameObject startText;
	public GameObject gameText;
	public GoldBarCross CrossObject;
	public GameObject arrowsContainer;
	public GameObject noPickText;
	[HideInInspector]
	public Vector3 PokemonGlobalPosition;
	[HideInInspector]
	public MiniGameData miniGameData;
    private Animator pike;
    private int barsCount;
    private bool firstBite;

    private bool canBite = true;
    private System.Collections.Generic.List<GoldCube> cubes = new System.Collections.Generic.List<GoldCube>();
    /// <summary>
    /// Index into cubes of the cube targeted by OnPickClick; -1 means none is chosen, and
    /// OnBarDestroy resets it so the next click picks again among the remaining cubes.
    /// </summary>
    private int currentCube = -1;

    /// <summary>
    /// Pool of inactive drop animations; GetFreeDrop takes from the front and FreeFreeDrop puts one
    /// back.
    /// </summary>
    private System.Collections.Generic.List<GoldBarDropAnimation> freeDrop = new System.Collections.Generic.List<GoldBarDropAnimation>();

    /// <summary>
    /// Destroy animations waiting for removal, oldest first; each OnBarDestroy adds one and
    /// schedules one DestroyAnimationEnd.
    /// </summary>
    private System.Collections.Generic.List<GameObject> destroyAnimations = new System.Collections.Generic.List<GameObject>();

    private Color redColor = new Color(1f, 83f/255f, 15f/255f); //#ff530f
	
	/// <summary>
	/// Totals of everything dropped across all destroyed bars. A positive key is an artikul id and
	/// a non-positive key is a negated MoneyType; the totals are passed to the result window on
	/// Win.
	/// </summary>
	System.Collections.Generic.Dictionary<int, int> dropStorage = new System.Collections.Generic.Dictionary<int, int>();

    private MapGamePoint mgp;

	private static UIGoldBar _instance = null;
	/// <summary>
	/// Set only in Init and cleared in OnHide, so it is null before the game is shown and after it
	/// is hidden.
	/// </summary>
	public static UIGoldBar Get
    {
        get
        {
            return _instance;
        }
    }
	
	/// <summary>
	/// Depth of the plane used for aiming in LateUpdate and of the mined object's starting
	/// position.
	/// </summary>
	public override float CircleZPosition
	{
		get
		{
			return 1.5f;
		}
	}
	
	
	public override bool gyroWithoutCamera
	{
		get
		{
			return true;
		}
	}
	
	
    #region UNITY_METHODS
    public void OnShow(UIGoldBarParameters prms)
    {
		Init(prms);
    }

    void Awake()
    {

    }
    #endregion

	void Init(UIGoldBarParameters prms)
	{
		_instance = this;

		UserArtikulController.Subscribe(UserArtikulController.EventType.ARTIKUL_CHANGED, OnArtikulChanged);
        UserPickController.Subscribe(UserPickController.EventType.ON_BITE, OnPickChanged);
		
		miniGameData = prms.miniGame;

        pickText.text = UserPickController.Get.GetCommonPickCount.ToString();
        Init();
        gameText.SetActive(false);
        startText.SetActive(false);
        adsText.text = string.Format(LocalizationManager.GetTranslate("ui.gold_bar.ads"));
        ButtonNoPick.gameObject.SetActive(false);

        // The prefab path comes from the mini-game data, and the instance is moved to the
        // PokemonCatchScene layer, the same layer ProcessTouch raycasts against.
        string path = "Prefabs/Mining/" + miniGameData.prefab;
        GameObject mining = Resources.Load(path) as GameObject;
        GameObject mf = GameObject.Instantiate(mining, Vector3.zero, new Quaternion());

        NGUITools.SetLayer(mf, LayerMask.NameToLayer("PokemonCatchScene"));

        mainGameObject = mf;
        mf.transform.SetParent(objectContainer.transform);
        pokemonCatchField.pike.SetActive(true);
        // pike must be assigned before CheckZeroPokeball below, which toggles its game object;
        // Stop keeps the swing animation idle until the first bite.
        pike = pokemonCatchField.pike.GetComponent<Animator>();
        pike.Stop();

        PokemonGlobalPosition = Vector3.zero;
        PokemonGlobalPosition.z = CircleZPosition;
        PokemonGlobalPosition.y = globalYshift;
        MainObjectTransform.position = PokemonGlobalPosition;

        GoldCubes gc = mf.GetComponent<GoldCubes>();
        // Sorting by num lines bars up with cubes by index; the loop reads bars[i] for every cube,
        // so the data needs at least as many bars as the prefab has cubes.
        miniGameData.bars.Sort((a, b) => a.num.CompareTo(b.num));
        for (int i = 0; i < gc.cubes.Length; i++)
        {
            GoldBarData barData = miniGameData.bars[i];

            // The integer overload of Random.Range excludes its maximum, hence the + 1: with
            // durabilityMin 3 and durabilityMax 5 a cube gets 3, 4 or 5, and the cube's
            // durabilityMax then records that starting value.
            gc.cubes[i].durability = UnityEngine.Random.Range(barData.durabilityMin, barData.durabilityMax + 1);

            gc.cubes[i].durabilityMax = gc.cubes[i].durability;
            gc.cubes[i].bonusId = barData.bonusId;
            cubes.Add(gc.cubes[i]);
        }
        // barsCount starts at the number of cubes and drops by one per destroyed bar; at zero,
        // input stops and Win follows.
        barsCount = gc.cubes.Length;

		pixelmonArrowController.Init(500, 410, 244, 244);

        CheckZeroPokeball();
        StartCamera();

        InitDrop();

		mgp = prms.mgp;
	}

    /// <summary>
    /// Clears the singleton and destroys the catch field on hide; event unsubscription happens
    /// separately in OnDestroy.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        _instance = null;
		
        Destroy(CatchField);
        CatchField = null;
    }

    void OnDestroy()
    {
        UserArtikulController.Unsubscribe(UserArtikulController.EventType.ARTIKUL_CHANGED, OnArtikulChanged);
        UserPickController.Unsubscribe(UserPickController.EventType.ON_BITE, OnPickChanged);

        GyroController.Get.Free();
    }

    void OnArtikulChanged(UserArtikulController.EventData eventData)
    {
        // Ignores changes to other artikuls; for the common pick it refreshes the count and
        // re-checks the zero-pick state only when the event's count is not zero.
        if (eventData.artikulId != UserPickController.Get.GetCommonPickArtikulId)
        {
            return;
        }
        pickText.text = UserPickController.Get.GetCommonPickCount.ToString();
        if (eventData.count != 0)
        {
            CheckZeroPokeball();
        }
	}

    void OnPickChanged(UserPickController.EventData eventData)
    {
        if (eventData.artikulId != UserPickController.Get.GetCommonPickArtikulId)
        {
            return;
        }
        pickText.text = UserPickController.Get.GetCommonPickCount.ToString();
    }

    /// <summary>
    /// Switches between two states. With no picks, it hides the pick, crosshair, arrows and hints
    /// and shows the red count, the no-pick button and the no-pick text. With picks, it restores
    /// them and shows gameText once a bite has happened, or startText before that.
    /// </summary>
    public void CheckZeroPokeball()
    {
        int pickCount = UserPickController.Get.GetCommonPickCount;
        if (pickCount == 0)
        {
            ButtonNoPick.gameObject.SetActive(true);

            pickText.color = redColor;
            pike.gameObject.SetActive(false);
            gameText.SetActive(false);
            startText.SetActive(false);
            CrossObject.gameObject.SetActive(false);
            arrowsContainer.SetActive(false);
            noPickText.SetActive(true);
        }
        else
        {
            ButtonNoPick.gameObject.SetActive(false);

            pickText.color = Color.white;
            pike.gameObject.SetActive(true);
            if (firstBite)
            {
                gameText.SetActive(true);
            }
            else
            {
                startText.SetActive(true);
            }
            CrossObject.gameObject.SetActive(true);
            arrowsContainer.SetActive(true);
            noPickText.SetActive(false);
        }
    }

    public override void InitCameraVirtual()
    {
        base.InitCameraVirtual();
        PokemonGlobalPosition = this.MainObjectTransform.position;
    }

    void LateUpdate()
    {
        // Projects a point near the mined object onto the camera-space plane at CircleZPosition
        // three times. The first pass uses the real rotation to decide canBite and noArrX. The
        // second zeroes pitch and roll to get the arrow x offset. The third keeps pitch, zeroes
        // roll and takes objectContainer's yaw to get the arrow y offset.
        float cameraHeight = CameraHeight;
        float cameraWidth = cameraHeight * perspectiveCamera.aspect;
        Vector3 eTarget = MainObjectTransform.parent.TransformPoint(MainObjectTransform.localPosition + new Vector3(0, 0.2f, 1f));
        Vector3 p1Circle = new Vector3(-cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        Vector3 p2Circle = new Vector3(cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        Vector3 p3Circle = new Vector3(cameraWidth / 2, -cameraHeight / 2, CircleZPosition);

        Vector3 eTargetInCameraCTS = perspectiveCameraCT.InverseTransformPoint(eTarget);

        Vector3 v1Circle = engine.helpers.MathUtility.GetProjectionOnPlane(p1Circle, p2Circle, p3Circle, eTargetInCameraCTS);

        Vector3 eTargetInCameraCTSProj = v1Circle;

        // The scaling reduces to offset × UIRootHeight / (2 × TanCameraView × z): with
        // TanCameraView 0.5, z 2 and UIRootHeight 1080 the factor is 540, so a projected offset of
        // 0.5 gives 270, inside the 500 limit.
        float viewWidthCircle = TanCameraView * eTargetInCameraCTS.z * 2;
        v1Circle *= cameraHeight / viewWidthCircle;

        RectTransform circleCanvasRect = circleCanvas.transform as RectTransform;
        float currentUIRootHeight = circleCanvasRect.sizeDelta.y;
		// A zero canvas height would divide by zero below, so 1 is used instead; the value cancels
		// out of the final result.
		if (currentUIRootHeight == 0)
		{
			currentUIRootHeight = 1f;
		}

        v1Circle *= (currentUIRootHeight / cameraHeight);

        v1Circle.z = 0;
        Vector3 v1CircleRootRatio = v1Circle * UIRootHeight / currentUIRootHeight;

        // A target no deeper than the plane cannot be bitten; beyond it, biting is allowed only
        // within 500 UI-root units of the centre.
        if (eTargetInCameraCTS.z <= CircleZPosition)
        {
            CrossObject.SetWhiteColor();
            canBite = false;
        }
        else
        {
            float ratio = v1CircleRootRatio.magnitude;
            if (ratio > 500)
            {
                CrossObject.SetWhiteColor();
                canBite = false;
            }
            else
            {
                CrossObject.SetGreenColor();
                canBite = true;
            }
        }

        // Without a gyroscope the crosshair is always green and biting is always allowed,
        // overriding the check above.
        if (!SystemInfo.supportsGyroscope)
        {
            CrossObject.SetGreenColor();
            canBite = true;
        }

        bool noArrX = eTargetInCameraCTS.z <= CircleZPosition;

        Vector3 cachedAngles = perspectiveCameraCT.localEulerAngles;
        Vector3 angles = cachedAngles;
        angles.x = 0;
        angles.z = 0;

        // The camera's local rotation is changed temporarily for the two arrow passes and restored
        // from cachedAngles at the end, so the frame finishes with its original rotation.
        perspectiveCameraCT.localEulerAngles = angles;

        p1Circle = new Vector3(-cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        p2Circle = new Vector3(cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        p3Circle = new Vector3(cameraWidth / 2, -cameraHeight / 2, CircleZPosition);

        eTargetInCameraCTS = perspectiveCameraCT.InverseTransformPoint(eTarget);

        v1Circle = engine.helpers.MathUtility.GetProjectionOnPlane(p1Circle, p2Circle, p3Circle, eTargetInCameraCTS);

        // Mathf.Abs keeps the offset's sign when the depth turns negative after rotation; the
        // first pass uses its result only when the depth exceeds CircleZPosition, so it never sees
        // a negative depth there.
        viewWidthCircle = Mathf.Abs(TanCameraView * eTargetInCameraCTS.z * 2);
        v1Circle *= cameraHeight / viewWidthCircle;

        v1Circle *= (currentUIRootHeight / cameraHeight);
        
        v1Circle.z = 0;
        v1CircleRootRatio = v1Circle * UIRootHeight / currentUIRootHeight;

        float x = v1CircleRootRatio.x;

        angles = cachedAngles;
        angles.y = objectContainer.transform.localEulerAngles.y;
        angles.z = 0;

        perspectiveCameraCT.localEulerAngles = angles;

        p1Circle = new Vector3(-cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        p2Circle = new Vector3(cameraWidth / 2, cameraHeight / 2, CircleZPosition);
        p3Circle = new Vector3(cameraWidth / 2, -cameraHeight / 2, CircleZPosition);

        eTargetInCameraCTS = perspectiveCameraCT.InverseTransformPoint(eTarget);

        v1Circle = engine.helpers.MathUtility.GetProjectionOnPlane(p1Circle, p2Circle, p3Circle, eTargetInCameraCTS);

        viewWidthCircle = Mathf.Abs(TanCameraView * eTargetInCameraCTS.z * 2);
        v1Circle *= cameraHeight / viewWidthCircle;

        v1Circle *= (currentUIRootHeight / cameraHeight);

        v1Circle.z = 0;
        v1CircleRootRatio = v1Circle * UIRootHeight / currentUIRootHeight;

        float y = v1CircleRootRatio.y;

		perspectiveCameraCT.localEulerAngles = cachedAngles;

        v1CircleRootRatio = new Vector3(x, y, 0);

        // noArrX comes from the unrotated first pass, while x and y come from the two rotated
        // passes.
        pixelmonArrowController.UpdateArrows(v1CircleRootRatio, true, noArrX);
    }

    public override void Update()
    {
        base.Update();

        ProcessTouch();
    }

    private void ProcessTouch()
    {
        // Tap handling is only for gyroscope devices, since OnPickClick covers the rest; input is
        // also ignored once all bars are gone or the pick's durability is used up.
        if (!SystemInfo.supportsGyroscope)
        {
            return;
        }
        if (barsCount == 0)
        {
            return;
        }
        if (UserPickController.Get.GetCommonPickLastDurability <= 0)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // The crosshair shot and pick swing play on every release even when canBite is false;
            // only the bite itself is gated.
            CrossObject.Shoot();
			
            pike.Rebind();
            pike.Play("Mine1");

            if (!canBite)
            {
                return;
            }

            // Casts a ray from the screen centre against the PokemonCatchScene layer only; 1 <<
            // layer turns the layer index into a mask.
            Ray r = perspectiveCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

            LayerMask l = 1 << LayerMask.NameToLayer("PokemonCatchScene");

            RaycastHit[] rch = Physics.RaycastAll(r, 100000, l);

            if ((rch != null) && (rch.Length > 0))
            {
                // Bites only the first hit in the returned array that has a GoldCube, then stops;
                // setting firstBite makes later CheckZeroPokeball calls show gameText.
                for (int i = 0; i < rch.Length; i++)
                {
                    GoldCube gc = rch[i].collider.gameObject.GetComponent<GoldCube>();

                    if (gc != null)
                    {
                        startText.SetActive(false);
                        gameText.SetActive(true);
                        firstBite = true;
                        gc.Bite();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button handler for devices without a gyroscope. With pick durability left, it swings and,
    /// when canBite, bites a randomly chosen cube that stays the target until it is destroyed. With
    /// none left, it pushes a notification.
    /// </summary>
    public void OnPickClick()
    {
        if (barsCount == 0)
        {
            return;
        }
        if (SystemInfo.supportsGyroscope)
        {
            return;
        }
        if (UserPickController.Get.GetCommonPickLastDurability > 0)
        {
            CrossObject.Shoot();
            pike.Rebind();
            pike.Play("Mine1");

            if (!canBite)
            {
                return;
            }

            if (currentCube < 0)
            {
                currentCube = UnityEngine.Random.Range(0, cubes.Count);
            }

            startText.SetActive(false);
            gameText.SetActive(true);
            firstBite = true;
            var cube = cubes[currentCube];
            cube.Bite();
            return;
        }
        NotifyController.Get.Push(new NotifyData()
        {
            type = NotifyType.COMMON,
            text = LocalizationManager.GetTranslate("ui.gold_bars.zero")
        });
    }

    public void OnBarDestroy(GoldCube gc, BonusResult br, Vector3 pos, Vector3 globalPos)
    {
        // The map game point is destroyed with the first bar and cleared, so later bars skip this.
        if (mgp != null)
        {
            mgp.DestroyMapGamePoint();
            mgp = null;
        }
        barsCount--;
        cubes.Remove(gc);
        currentCube = -1;

        System.Collections.Generic.Dictionary<int, int> drop = br.GetDropList();
        DropDrop(drop, pos);
        // Adds this bar's drop to the running totals: drops {5: 2} then {5: 3} leave
        // dropStorage[5] at 5.
        foreach (System.Collections.Generic.KeyValuePair<int, int> item in drop)
        {
            if (dropStorage.ContainsKey(item.Key))
            {
                dropStorage[item.Key] += item.Value;
            }
            else
            {
                dropStorage.Add(item.Key, item.Value);
            }
        }

		// The destroy effect is placed at the cube's world position, under the cube's parent and
		// on the cube's layer.
		GameObject ga = Instantiate<GameObject>(pokemonCatchField.goldBarDestroyAnim);

		ga.transform.SetParent(gc.transform.parent);
		ga.transform.position = globalPos;
		
		NGUITools.SetLayer(ga, gc.gameObject.layer);
		ga.SetActive(true);

        destroyAnimations.Add(ga);

        // Every call schedules its own DestroyAnimationEnd after 0.9 seconds; with equal delays
        // these run in order, so each removes the oldest animation.
        Invoke("DestroyAnimationEnd", 0.9f);
    }

    private void DestroyAnimationEnd()
    {
        if (destroyAnimations.Count > 0)
        {
            var ga = destroyAnimations[0];
            destroyAnimations.RemoveAt(0);

            Destroy(ga);
        }
        // Win is reached only through this delayed call, after barsCount has dropped to zero.
        if (barsCount == 0)
        {
            Win();
        }
    }

    void Win()
    {
        // Without a positive winBonusId nothing happens; otherwise the bonus is applied, this UI
        // is hidden, and the result window shows the bonus with all collected drops.
        if (miniGameData.winBonusId > 0)
        {
            BonusResult res = BonusController.Get.ProcessBonus(miniGameData.winBonusId).Apply();
            gameObject.SetActive(false);
            GoldBarResultWindow.Show(new GoldBarResultWindowParameters(res, dropStorage));
        }
    }

    private void InitDrop()
    {
        // Pre-creates five inactive drop animations; GetFreeDrop adds more when the pool runs dry.
        for (int i = 0; i < 5; i++)
        {
            CreateFreeDrop();
        }
    }

    private GoldBarDropAnimation GetFreeDrop()
    {
        if (freeDrop.Count == 0)
        {
            CreateFreeDrop();
        }

        GoldBarDropAnimation gbda = freeDrop[0];
        freeDrop.RemoveAt(0);

        return gbda;
    }

    private void CreateFreeDrop()
    {
        // Copies the prefab's scale onto the new child and leaves it inactive until it is played.
        GameObject gb = NGUITools.AddChild(dropContainer.gameObject, dropAnimation);
        gb.transform.localScale = dropAnimation.transform.localScale;
        GoldBarDropAnimation gbda = gb.GetComponent<GoldBarDropAnimation>();
        freeDrop.Add(gbda);
        gb.SetActive(false);
    }

    public void FreeFreeDrop(GoldBarDropAnimation gbda)
    {
        freeDrop.Add(gbda);
        gbda.gameObject.SetActive(false);
    }

    private void DropDrop(System.Collections.Generic.Dictionary<int, int> dropList, Vector3 screenPos)
    {
        // Converts the screen position to a 1080-wide frame centred on the screen: on a 720-pixel
        // screen x = 540 becomes 180, then 270. The whole vector is scaled, y included.
        screenPos.x = screenPos.x - (Screen.width / 2);
        screenPos *= 1080f / Screen.width;
        screenPos.z = 0; // No Z for proper positioning
        int dropIndex = 0;
        // dropIndex advances only for entries that produce an animation, so skipped entries use up
        // no slot.
        var positions = GenerateSlots(screenPos.x);

        foreach (System.Collections.Generic.KeyValuePair<int, int> item in dropList)
        {
            GoldBarDropAnimation.GoldBarDropData data = null;
            // Positive keys are artikuls, skipped when the artikul or its icon is missing; other
            // keys are negated MoneyType values, and only ESSENTIAL and COIN produce an animation.
            if (item.Key > 0)
            {
                ArtikulData artikulData = ArtikulController.Get.GetArtikul(item.Key);
                if (artikulData == null)
                {
                    continue;
                }

                Texture texture = Resources.Load(System.IO.Path.Combine(ImageDefinitions.PathToIcons, artikulData.imagePath.Trim())) as Texture;

                if (texture == null)
                {
                    continue;
                }

                data = new GoldBarDropAnimation.GoldBarDropData();
                data.artId = item.Key;
                data.count = item.Value;
                data.texture = texture;
            }
            else
            {
                MoneyType mt = (MoneyType)(-item.Key);
                if (mt == MoneyType.NONE)
                {
                    continue;
                }

                if (mt == MoneyType.ESSENTIAL)
                {
                    data = new GoldBarDropAnimation.GoldBarDropData();
                    data.artId = item.Key;
                    data.count = item.Value;
                    data.texture = Resources.Load(System.IO.Path.Combine(ImageDefinitions.PathToIcons, "icon_essential")) as Texture;
                }
                else if (mt == MoneyType.COIN)
                {
                    data = new GoldBarDropAnimation.GoldBarDropData();
                    data.artId = item.Key;
                    data.count = item.Value;
                    data.texture = Resources.Load(System.IO.Path.Combine(ImageDefinitions.PathToIcons, "icon coins")) as Texture;
                }
            }

            if (data == null)
            {
                continue;
            }
            GoldBarDropAnimation gbda = GetFreeDrop();
            gbda.gameObject.SetActive(true);
            gbda.Play(data, screenPos, positions[dropIndex]);
            dropIndex++;
        }
    }

    /// <summary>
    /// Builds offsets alternating right and left of posX in steps of 150, keeping posX plus the
    /// offset within ±540. Slots 1 to 3 give +150, -150 and 0; after that, even slots give +150 ×
    /// (slot / 2) and odd slots give -150 × (slot / 2). An overshooting slot is skipped and its
    /// side's flag is set, and the loop ends when both flags are set or 99 offsets exist. For posX
    /// 0 this gives 150, -150, 0, 300, -300, 450, -450.
    /// </summary>
    private System.Collections.Generic.List<int> GenerateSlots(float posX)
    {
        System.Collections.Generic.List<int> res = new System.Collections.Generic.List<int>();

        int offsetSlot = 150;
        int slot = 1;
        bool okRight = false;
        bool okLeft = false;

        while (res.Count < 99)
        {
            if (okRight && okLeft)
            {
                break;
            }

            int offset;
            if (slot == 1)
            {
                offset = offsetSlot;
                if (posX + offset > 540)
                {
                    okLeft = true;
                    slot++;
                    continue;
                }
            }
            else if (slot == 2)
            {
                offset = -offsetSlot;
                if (posX + offset < -540)
                {
                    okRight = true;
                    slot++;
                    continue;
                }
            }
            else if (slot == 3)
            {
                offset = 0;
            }
            else if (slot % 2 == 0)
            {
                offset = offsetSlot * (slot / 2);
                if (posX + offset > 540)
                {
                    okLeft = true;
                    slot++;
                    continue;
                }
            }
            else
            {
                offset = -offsetSlot * (slot / 2);
                if (posX + offset < -540)
                {
                    okRight = true;
                    slot++;
                    continue;
                }
            }
            slot++;
            res.Add(offset);
        }
        return res;
    }

    #region EVENTS
    public void OnToMapBtn()
    {
        MapScreen.Get.Show();

    }

    public void OnNoPickBtnClick()
    {
        // Opens the shop after a 0.01-second Invoke delay rather than within the click itself.
        Invoke("AddPickOnButton", 0.01f);
    }

    private void AddPickOnButton()
    {
        ShopWindow.Show(ShopItemsBlockType.PICK);
        // Removing before adding keeps a single OnHideShopWindow subscription however often the
        // button is pressed; the game container is hidden as the shop opens.
        ShopWindow.OnHideEvent -= OnHideShopWindow;
        ShopWindow.OnHideEvent += OnHideShopWindow;
        Container.gameObject.SetActive(false);
    }
    #endregion
}
