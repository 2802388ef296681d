/*
 * Runs a three-against-three fight between the player's team and either a trainer's creatures or a
 * bot team rolled from a bonus. The outcome is settled at once when the fight button is pressed,
 * then the fight animation plays, and OnFightCompleteAnimation shows the result window. Team
 * cells, team lists and the shuffled attack queue are shared state: deck edits, creature
 * replacement and drag swaps each rewrite them and save the player's order as the deck. One window
 * is tracked through a static instance.
 */
using System.Collections;
using System.Collections.Generic;
using engine.helpers;
using engine.integrations;
using engine.unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class FightWindow : BaseGameWindow
{
	public Animation fightAnim;
	public ParticleSystem starsParticleSystem;

	public FightCell[] team1cells;
	public FightCell[] team2cells;

	public UILabel NameEnemyLabel;
	public UILabel EnemyCupsLabel;
	public UIWidget EnemyCups;
	public UIButton exitBtn;
	public UIButton infoBtn;
	public UIWidget dragDropCancel;
	public UISprite deckIcon;

	[HideInInspector]
	public List<PixelmonFightData> listTeam1 = new List<PixelmonFightData>();
	/// <summary>
	/// Filled only while empty, so reloading the teams keeps the same enemies.
	/// </summary>
	private List<PixelmonFightData> listTeam2 = new List<PixelmonFightData>();
	/// <summary>
	/// Both teams in shuffled order; StartFight walks it as the attack order.
	/// </summary>
	private List<PixelmonFightData> totalQueue = new List<PixelmonFightData>();

	/// <summary>
	/// Keys are team numbers 1 and 2, and values count wins in the current fight.
	/// </summary>
	private Dictionary<int, int> fightStat = new Dictionary<int, int>();

	/// <summary>
	/// Written only by ProcessWin on a win; it is handed to the result window.
	/// </summary>
	private BonusResult result;
	private int _cups;

	private static FightWindow _instance;
	static System.Action cgr;
	public static FightWindow Get
	{
		get { return _instance; }
	}

	public static bool IsShowWindow
	{
		get { return _instance != null && _instance.IsShow; }
	}

	public static void Show(FightWindowParams showParams)
	{

		if (_instance != null)
		{
			return;
		}

		// The instance is set at load and cleared in OnHide; Show returns while it is set.
		_instance = BaseWindow.Load("FightWindow") as FightWindow;
		_instance.Params.queueType = WindowQueue.Type.New;
		_instance.Params.needFader = true;
		_instance.Params.isModal = true;
		_instance.Params.allowTouchOutside = false;
		_instance.InternalShow(showParams);
	}

	public override void OnShow()
	{
		Init();

		base.OnShow();
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
	}

	protected virtual void Init()
	{
		deckIcon.spriteName = CustomContentController.Get.useCustomCube ? "pokecub2_custom" : "pokecub2";
		GetTeamsQueue();

		// The animation starts disabled; OnOneFight, OnExitClick and OnInfoClick treat an enabled,
		// playing animation as a busy state.
		fightAnim.enabled = false;
		dragDropCancel.enabled = false;
		starsParticleSystem.gameObject.SetActive(false);

		SetEnemyData();
	}

	public void OnOneFight( )
	{
		if (fightAnim.enabled && fightAnim.isPlaying)
		{
			return;
		}

		// With no living player creature, a message is shown whose OK opens the choose window,
		// excluding the (empty) team.
		if (listTeam1.IsEmpty())
		{
			MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("ui.fight.no_live_pixelmon.info"),
				LocalizationManager.GetTranslate("ui.fight.no_live_pixelmon.title"), string.Empty,
				() => ChoosePixelmonWindow.Show(new ChoosePixelmonWindowParams(listTeam1)), "OK", null, "CANCEL",
				MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));
			return;
		}

		NGUITools.SetActive(exitBtn.gameObject, false);
		NGUITools.SetActive(infoBtn.gameObject, false);
		NGUITools.SetActive(NameEnemyLabel.gameObject, false);
		NGUITools.SetActive(EnemyCups.gameObject, false);
		fightAnim.enabled = true;
		fightAnim.Play("FightAnim");
		starsParticleSystem.gameObject.SetActive(true);
		starsParticleSystem.Play();
		fightAnim.Play();

		// Both team counters are reset to 0, or added at 0 if missing.
		if (fightStat.ContainsKey(1))
		{
			fightStat[1] = 0;
		}
		else
		{
			fightStat.Add(1, 0);
		}
		if (fightStat.ContainsKey(2))
		{
			fightStat[2] = 0;
		}
		else
		{
			fightStat.Add(2, 0);
		}

		// Sure win while both counters are below SurePvpWinCount. For example, with a setting of
		// 3, two trainer fights and two wins give a win with no simulation, but a third trainer
		// fight switches to StartFight.
		if (UserController.Get.CurrentUser.stats.trainersFight < SettingsController.Get.SurePvpWinCount &&
			UserController.Get.CurrentUser.stats.fightsWin < SettingsController.Get.SurePvpWinCount)
		{
			fightStat[1] = 1;
			fightStat[2] = 0;
		}
		else
		{
			StartFight();
		}

		var showParams = ShowParams as FightWindowParams;

		// A win is any counted team-1 win; a trainer fight is marked to the league by a non-null
		// Trainer.
		var isWin = fightStat[1] > 0;
		if (isWin)
		{
			_cups = LeagueController.Get.ProcessWin(showParams.Trainer != null, out result);
			UserController.Get.AddPVPWin();
		}
		else
		{
			_cups = LeagueController.Get.ProcessLose(showParams.Trainer != null);
		}

		// The team is saved as the deck in its current list order.
		var decklist = new List<int>();
		for (int i = 0; i < listTeam1.Count; i++)
		{
			decklist.Add(listTeam1[i].pixelMon.id);
		}
		UserController.Get.SavePixelmonDeck(decklist);

		UserController.Get.AddTrainerFight();

		IntegrationTrainerFightEvent.Get.isWin = isWin;

		IntegrationsManager.Get.SendEvent(IntegrationTrainerFightEvent.Get);
	}

	/// <summary>
	/// Hides this window, removes the trainer's map point in a trainer fight, and opens the result
	/// window with the result and cup change from OnOneFight.
	/// </summary>
	public void OnFightCompleteAnimation()
	{
		Hide();

		var showParams = ShowParams as FightWindowParams;
		if (showParams.Trainer != null)
		{
			showParams.Trainer.DestroyMapGamePoint();
		}

        FightResultWindow.Show(new FightResultWindowParams(result, _cups));
	}

	public void OnExitClick()
	{
		if (fightAnim.enabled && fightAnim.isPlaying)
		{
			return;
		}

		var prms = ShowParams as FightWindowParams;
		MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("ui.battle_quit.msg.descr"), LocalizationManager.GetTranslate("ui.battle_quit.msg.title"), string.Empty, null, "OK", null, "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE)
		{
			okBtnCallback = () =>
			{
				// Leaving is counted as a loss; the returned cup value is not used.
				LeagueController.Get.ProcessLose(prms.Trainer != null);

				if (MessageWindow.Get != null)
					MessageWindow.Get.Hide();
				Hide();
			},
		okBtnText = LocalizationManager.GetTranslate("ui.exit"),
		cancelButtonCallback = () => {
				if (MessageWindow.Get != null)
					MessageWindow.Get.Hide();
			},
		cancelBtnText = LocalizationManager.GetTranslate("ui.msg.battle_leave_cancel"),
		wndType = MessageWindowParams.MessageWndType.CONFIRM_TYPE });
	}

	public void OnInfoClick()
	{
		if (fightAnim.enabled && fightAnim.isPlaying)
		{
			return;
		}

			MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("ui.elemen.info"), LocalizationManager.GetTranslate("ui.elemen.title"), "Textures/Element", null,
				"OK", null, "CANCEL",
				MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));
	}

	public void OnDeckClick()
	{
		// GetTeamsQueue is given as the deck window's callback, so the teams can be reloaded after
		// the deck is edited.
		UIDeck.Show(new DeckWindowParams(DeckWindowParams.DeckWndType.FIGHT, GetTeamsQueue));
	}

	private void SetEnemyData()
	{
		var showParams = ShowParams as FightWindowParams;
		// An empty nick means there is no real opponent, and a random name and cup count are
		// filled in instead.
		if (!string.IsNullOrEmpty(showParams.nick))
		{
			if (NameEnemyLabel != null)
			{
				NameEnemyLabel.text = string.Format(LocalizationManager.GetTranslate("ui.fight_wnd.enemy_title"),
					showParams.nick);
			}
			if (EnemyCupsLabel != null)
			{
				EnemyCupsLabel.text = showParams.cups.ToString();
			}
		}
		else
		{
			StartCoroutine(SetEnemyFakeData());
		}
	}

	IEnumerator SetEnemyFakeData()
	{
		PlayerFakeDataController.Get.StartWorking();
		// The random name and cups are read one frame after StartWorking.
		yield return null;
		if (NameEnemyLabel != null)
		{
			NameEnemyLabel.text = string.Format(LocalizationManager.GetTranslate("ui.fight_wnd.enemy_title"),
				PlayerFakeDataController.Get.GetRandomNickName(12));
		}
		if (EnemyCupsLabel != null)
		{
			EnemyCupsLabel.text = PlayerFakeDataController.Get.GetRandomCups().ToString();
		}
	}

	/// <summary>
	/// Player team: saved-deck creatures with saved HP above 0 come first, then other owned
	/// creatures with HP above 0, and the first three fill the cells. Cells beyond the count are
	/// hidden.
	/// </summary>
	private void GetTeamsQueue()
	{
		listTeam1.Clear();
		var dataFight = new PixelmonFightData();
		var pxmDatas = new List<PixelMonData>();
		var resultList = new List<PixelMonData>();
		pxmDatas = UserController.Get.GetSavedPixelmonDeck();
		foreach (var data in pxmDatas)
		{
			if (UserPixelmonController.Get.GetSavedPixelmonHP(data.id) > 0)
			{
				resultList.Add(data);
			}
		}

		pxmDatas.Clear();
		pxmDatas = UserPixelmonController.Get.GetUserPixelMons();
		foreach (var data in pxmDatas)
		{
			if (UserPixelmonController.Get.GetSavedPixelmonHP(data.id) > 0 && !resultList.Contains(data))
			{
				resultList.Add(data);
			}
		}

		pxmDatas.Clear();
		pxmDatas.AddRange(resultList);
		for (int j = 0; j < 3; j++)
		{
			if (pxmDatas.Count <= j)
			{
				team1cells[j].gameObject.SetActive(false);
				continue;
			}
			dataFight = new PixelmonFightData();
			dataFight.pixelMon = pxmDatas[j];
			var level = UserPixelmonController.Get.GetCurrentLevelPixelmon(dataFight.pixelMon.id);
			// Player creatures fight with their saved HP and the damage of their current level.
			dataFight.HP = UserPixelmonController.Get.GetSavedPixelmonHP(dataFight.pixelMon.id);
			dataFight.damage = level.damage;
			dataFight.team = 1;
			dataFight.level = level;
			team1cells[j].SetData(dataFight);
			listTeam1.Add(dataFight);
		}


		var parametres = ShowParams as FightWindowParams;
		pxmDatas.Clear();
		if (listTeam2.Count == 0)
		{
			if (parametres.Trainer == null)
			{
				// Bot team: each bonus artikul adds as many copies as its count. A hidden creature
				// is replaced by one random valid creature whose id is not among the bonus
				// creatures or those picked so far.
				var bonus = BonusController.Get.ProcessBonus(SettingsController.Get.BotPixelMonBonus);
				var hideSet = new HashSet<int>();
				foreach (var data in bonus.artikuls)
				{
					if (CustomContentController.Get.IsHideMon(data.Key))
					{
						foreach (var artikulId in bonus.artikuls.Keys)
						{
							hideSet.Add(ArtikulController.Get.GetPixelMonDataByArtikulId(artikulId).id);
						}
						foreach (var pixelMonData in pxmDatas)
						{
							hideSet.Add(pixelMonData.id);
						}

						var randomMon = CustomContentController.Get.GetRandomValidMon(hideSet);
						if (randomMon != null)
						{
							pxmDatas.Add(randomMon);
						}
					}
					else
					{
						for (int j = 0; j < data.Value; j++)
						{
							pxmDatas.Add(ArtikulController.Get.GetPixelMonDataByArtikulId(data.Key));
						}	
					}
				}
			}
			else
			{
				// A trainer fight uses the trainer's own list directly.
				pxmDatas = parametres.Trainer.TrainerMons;
			}

			for (int j = 0; j < 3; j++)
			{
				if (pxmDatas.Count <= j)
				{
					team2cells[j].gameObject.SetActive(false);
					continue;
				}
				dataFight = new PixelmonFightData();
				dataFight.pixelMon = pxmDatas[j];
				// Enemy levels come from the league, with HP set to the level's full hp.
				var level = LeagueController.Get.GetPixelmonLevelData(dataFight.pixelMon);
				dataFight.HP = level.hp;
				dataFight.damage = level.damage;
				dataFight.team = 2;
				dataFight.level = level;
				team2cells[j].SetData(dataFight);
				listTeam2.Add(dataFight);
			}
		}

		RebuildQueue();
	}

	/// <summary>
	/// Fisher–Yates shuffle: Random.Range with ints excludes the maximum, so with 4 entries i = 0
	/// picks an index from 0 to 3, and i = 3 can only pick 3.
	/// </summary>
	private void RebuildQueue()
	{
		totalQueue.Clear();
		totalQueue.AddRange(listTeam1);
		totalQueue.AddRange(listTeam2);

		for (int i = 0; i < totalQueue.Count; i++)
		{
			var temp = totalQueue[i];
			var randomIndex = Random.Range(i, totalQueue.Count);
			totalQueue[i] = totalQueue[randomIndex];
			totalQueue[randomIndex] = temp;
		}
	}

	/// <summary>
	/// Rounds through the queue: each living attacker hits a random living opponent, and the fight
	/// stops right after the hit that leaves either team with no HP above 0.
	/// </summary>
	private void StartFight()
	{
		var cnt = 0;

		do
		{
			for (int i = 0; i < totalQueue.Count; i++)
			{
				var dataFight = totalQueue[i];
				if (dataFight.HP <= 0)
				{
					continue;
				}

				PixelmonFightData opponent;

				opponent = GetOpponentByTeam(dataFight.team);

				var opponentElement = ArtikulController.Get.GetElementData(opponent.pixelMon.elementTypeDataID);
				var attackerElement = ArtikulController.Get.GetElementData(dataFight.pixelMon.elementTypeDataID);
				int critChance = 0;
				float critValue = 0;
				var listCCT = attackerElement.critElementList;
				// The crit chance and value come from the first crit entry of the attacker's
				// element that matches the opponent's element type; with no match they stay 0.
				for (int k = 0; k < listCCT.Count; k++)
				{
					if (opponentElement.elementType == listCCT[k].critElemetType)
					{
						critChance = listCCT[k].critChance;
						critValue = listCCT[k].critValue;
						break;
					}
				}

				var damage = dataFight.damage;
				// Random.Range(0, 100) gives 0..99, so a probability of P fires P times in 100.
				if (UnityEngine.Random.Range(0, 100) < dataFight.level.abilityProbability)
				{
					// The ability damage replaces the base damage rather than adding to it.
					damage = dataFight.level.abilityDamage;
				}

				int crit = 0;
				if (UnityEngine.Random.Range(0, 100) < critChance)
				{
					// Crit = damage × critValue / 100, truncated. For example, damage 20 and
					// critValue 50 give a crit of 10, so 30 is taken from HP.
					crit = (int)(damage * (critValue / 100));
				}

				opponent.HP -= damage + crit;
				cnt++;
				if (!CheckTeamHP(1) || !CheckTeamHP(2))
				{
					break;
				}
			}

			if (!CheckTeamHP(1) || !CheckTeamHP(2))
			{
				break;
			}

		} while (true);

		// The team that still has a living creature gets the win.
		if (CheckTeamHP(1))
		{
			fightStat[1]++;
		}
		else
		{
			fightStat[2]++;
		}
	}

	/// <summary>
	/// Keeps drawing at random until it finds a living member of the other team, so that team must
	/// have one; StartFight checks both teams after every hit.
	/// </summary>
	private PixelmonFightData GetOpponentByTeam(int team)
	{
		PixelmonFightData data = null;
		var listCurrent = team == 1 ? listTeam2 : listTeam1;

		do
		{
			var randomIndex = Random.Range(0, listCurrent.Count);
			data = listCurrent[randomIndex];
		} while (data.HP <= 0);

		return data;
	}

	/// <summary>
	/// An empty team counts as having no living creature.
	/// </summary>
	private bool CheckTeamHP(int teamNumm)
	{
        bool hasLivingMon = false;
		var listTeam = teamNumm == 1 ? listTeam1 : listTeam2;
		for (int i = 0; i < listTeam.Count; i++)
		{
			if (listTeam[i].HP > 0)
			{
				hasLivingMon = true;
			}
		}

		return hasLivingMon;
	}

	/// <summary>
	/// Puts pxmData2 in pxmData1's slot of the team, then saves the team as the deck, so the order
	/// of the other mons is kept.
	/// </summary>
	public void ReplacePixelmon(PixelMonData pxmData1, PixelMonData pxmData2)
	{
		// Example: [A, B, C] with A replaced by D gives [D, A, B, C] after the insert, then [D, B,
		// C] after the remove. pxmData1 must be in listTeam1, or FindIndex returns -1.
		var decklist = listTeam1.ConvertAll(data => data.pixelMon);
		decklist.Insert(decklist.FindIndex(data => data == pxmData1), pxmData2);
		decklist.Remove(pxmData1);

		var intDeclist = new List<int>();
		for (int i = 0; i < decklist.Count; i++)
		{
			intDeclist.Add(decklist[i].id);
		}

		UserController.Get.SavePixelmonDeck(intDeclist, true);
	}

	public void PlayDragDropAnimateCells(bool isPlay)
	{
		// dragDropCancel is turned on together with drag mode; OnCancelDrag turns drag mode off
		// again.
		this.dragDropCancel.enabled = isPlay;
		foreach (var fightCell in team1cells)
			fightCell.PlayDragDropAnimation(isPlay);
	}

	public void OnCancelDrag()
	{
		PlayDragDropAnimateCells(false);
	}

	/// <summary>
	/// Swaps two player cells, reshuffles the attack order and saves the new cell order as the
	/// deck (hidden cells left out). Both cells must be in team1cells.
	/// </summary>
	public void SwapCells(FightCell from, FightCell to)
	{
		List<FightCell> cells = new List<FightCell>(team1cells);

		var idx1 = cells.FindIndex((FightCell cell) => cell.Equals(from));
		var idx2 = cells.FindIndex((FightCell cell) => cell.Equals(to));

		FightCell temp = cells[idx1];
		cells[idx1] = cells[idx2];
		cells[idx2] = temp;

		// The swapped array becomes the cell order used by later swaps and drag-mode calls.
		team1cells = cells.ToArray();

		// The queue is rebuilt from the unchanged team list, so it holds the same objects and is
		// only reshuffled.
		RebuildQueue();

		// The team follows the cells, so a fight saves the swapped order too.
		listTeam1.Clear();
		var deck = new List<int>();
		foreach (var cell in cells)
			if (cell.PixelMonData != null)
			{
				listTeam1.Add(cell.PixelMonData);
				deck.Add(cell.PixelMonData.pixelMon.id);
			}

		UserController.Get.SavePixelmonDeck(deck, true);
	}
}
