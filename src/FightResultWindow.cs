/*
 * Shows the end-of-battle screen. A win shows the cups and item and money rewards; a loss shows
 * the cup count, plays a lose sound and may swap in another icon. FightResultWindowParams carries
 * the outcome, with a null BonusResult meaning a loss. Show loads and queues the window, and
 * OnShow runs Init to build the content before the base show. OnShow then records the open copy in
 * a static field that OnHide clears.
 */
using System;
using engine.unity;
using UnityEngine;

/// <summary>
/// result is null for a loss; cups is shown in both layouts.
/// </summary>
public class FightResultWindowParams : WindowShowParameters
{
	public BonusResult result;
	public int cups;

	public FightResultWindowParams( BonusResult result_, int cups_ )
	{
		result = result_;
		cups = cups_;
	}
}

[GameWindowParams( BaseGameWindowType.FIGHT_RESULT_WINDOW )]
public class FightResultWindow : BaseGameWindow
{
	public UIWidget winContainer;
	public UIWidget losenContainer;
	public UILabel cupsLoseCount;
	public UIGrid rewardGrid;
	public RewardContainer rewardContainerTemplate;
	public UIWidget losePersIcon;

	public UIWidget loseDescrContainer1;
	public UIWidget loseDescrContainer2;
	public UIWidget loseBtnOk;
	public UIWidget loseTopContainer;

	public UITexture loseIcon;

	private bool isWin;

	private static FightResultWindow _instance = null;

	public static FightResultWindow Get
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// True only while a copy has been shown and not yet hidden.
	/// </summary>
	public static bool IsShowWindow
	{
		get
		{
			return _instance != null && _instance.IsShow;
		}
	}

	public static void Show( FightResultWindowParams showParams )
	{
		// _instance is set in OnShow, not here, so this guard takes effect once a copy has been
		// shown.
		if( _instance != null )
			return;
		var newWnd = BaseWindow.Load("FightResultWindow") as FightResultWindow;

		newWnd.Params.needFader = true;
		newWnd.Params.allowTouchOutside = false;
		newWnd.Params.queueType = WindowQueue.Type.New;

		newWnd.InternalShow( showParams );
	}

	public override void OnShow()
	{
		// Init runs first so content and layout are in place before the base show.
		Init();
		base.OnShow();
		_instance = this;
	}

	public override void OnHide()
	{
		_instance = null;
		base.OnHide();
	}

	private void Init()
	{
		// The template stays hidden; InstanceRewardContainer clones it into the grid and activates
		// only the clone.
		NGUITools.SetActive( rewardContainerTemplate.gameObject, false );

		var wndParams = ShowParams as FightResultWindowParams;

		// A null result means the battle was lost.
		isWin = wndParams.result != null;

		winContainer.gameObject.SetActive( isWin );
		losenContainer.gameObject.SetActive( !isWin );

	    cupsLoseCount.text = wndParams.cups.ToString();

        // Called on both outcomes, though it moves only loss-layout widgets.
        ScreenSizeRepositionLogic();

		if( !isWin )
		{
			if(CustomContentController.Get.hideCap)
				loseIcon.mainTexture = Resources.Load("UI/Images/boy_lose_custom") as Texture;
            SoundsController.Play(AudioEvent.BATTLE_LOSE);    
			
			return;
		}

		// The first reward entry is always the cups, followed by one per artikul pair and one per
		// money pair in the order those collections enumerate.
		var container = InstanceRewardContainer();


		container.SetCupes( wndParams.cups );


        SoundsController.Play(AudioEvent.BATTLE_WIN);

		foreach( var pair in wndParams.result.artikuls )
		{
			var artikul = ArtikulController.Get.GetArtikul( pair.Key );

			container = InstanceRewardContainer();
			container.SetArtikul( artikul, pair.Value );
		}

		foreach( var pair in wndParams.result.money )
		{
			container = InstanceRewardContainer();
			container.SetMoney( pair.Key, pair.Value );
		}
	}

	private RewardContainer InstanceRewardContainer()
	{
		var go = NGUITools.AddChild( rewardGrid.gameObject, rewardContainerTemplate.gameObject );
		NGUITools.SetActive( go.gameObject, true );
		return go.GetComponent<RewardContainer>();
	}

	/// <summary>
	/// Picks a layout from height divided by width. Example: 768x1024 gives 1.33, below 16/10, so
	/// the 4:3 layout; 1200x1920 gives 1.6, the 16:10 layout; at 16/9 or taller nothing moves.
	/// </summary>
	private void ScreenSizeRepositionLogic()
	{
		var ratio = ((float)Screen.height) / ((float)Screen.width);

		if( ratio < 16f / 9f )
		{
			if ( ratio >= 16f/10f )
			{
				ScreenSizeReposition1610Logic();
			}
			else
			{
				ScreenSizeReposition43Logic();
			}
		}
	}

	private void ScreenSizeReposition1610Logic()
	{
		losePersIcon.transform.localScale = Vector3.one * 0.9f;
		losePersIcon.transform.localPosition = new Vector3( 0, -595, 0 );

		loseBtnOk.transform.localPosition = new Vector3( 0, -770, 0 );

		loseDescrContainer1.height = 333;
		loseDescrContainer1.transform.localPosition = new Vector3( 0, 355, 0 );

		loseDescrContainer2.height = 333;
		loseDescrContainer2.transform.localPosition = new Vector3( 0, 25, 0 );
	}

	private void ScreenSizeReposition43Logic()
	{
		losePersIcon.transform.localScale = Vector3.one * 0.75f;
		losePersIcon.transform.localPosition = new Vector3( 0, -465, 0 );

		loseBtnOk.transform.localScale = Vector3.one * 0.9f;
		loseBtnOk.transform.localPosition = new Vector3( 0, -630, 0 );

		loseTopContainer.gameObject.transform.localScale = Vector3.one * 0.8f;

		loseDescrContainer1.height = 260;
		loseDescrContainer1.transform.localPosition = new Vector3( 0, 315, 0 );

		loseDescrContainer2.height = 260;
		loseDescrContainer2.transform.localPosition = new Vector3( 0, 60, 0 );
	}
}
