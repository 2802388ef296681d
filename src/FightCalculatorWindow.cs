/*
 * Simulates team battles between two trios of pixelmon chosen in six calculator cells and counts
 * how often each team wins. OnOneFight and OnHundredFight reset the win counters. For each fight,
 * GetTeamsQueue builds fresh fight records from the cells, and StartFight runs rounds in which
 * listTeam1[i] and listTeam2[i] trade blows through PairHit and OneHit until CheckCommandWins
 * finds every pair decided. Each result is added to fightStat, and every step is appended to the
 * shared log list, which WriteLog saves to a text file when the run ends. The window is modal and
 * keeps its one open copy in a static field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using engine.helpers;
using engine.unity;
using UnityEngine;

public class FightCalculatorWindow : engine.unity.BaseGameWindow
{
    #region Fields

    /// <summary>
    /// Set by Show and again by OnShow, and cleared by OnHide; while it is non-null, Show does
    /// nothing.
    /// </summary>
    private static FightCalculatorWindow _instance;

    /// <summary>
    /// Team 1's slots: GetTeamsQueue reads each cell's pixelmonData and level text, and refuses to
    /// fight unless all three are filled.
    /// </summary>
    public CalculatorCell team1cell1;
    public CalculatorCell team1cell2;
    public CalculatorCell team1cell3;

    /// <summary>
    /// Team 2's slots, read the same way as team 1's.
    /// </summary>
    public CalculatorCell team2cell1;
    public CalculatorCell team2cell2;
    public CalculatorCell team2cell3;

    private int crit_chance = 30;
    private float crit_value = 0.5f;

    /// <summary>
    /// Rebuilt by GetTeamsQueue before each fight; index i here stays paired with index i in
    /// listTeam2 for the whole fight.
    /// </summary>
    private List<PixelmonFightData> listTeam1 = new List<PixelmonFightData>();
    private List<PixelmonFightData> listTeam2 = new List<PixelmonFightData>();

    /// <summary>
    /// Collects queue, hit, win and result lines for a whole run. It is cleared only at the start
    /// of OnOneFight and OnHundredFight, so the hundred-fight file holds all hundred fights.
    /// </summary>
    private List<string> log = new List<string>();

    /// <summary>
    /// Win counters keyed by team number, 1 and 2. Both keys must exist before StartFight, because
    /// CheckCommandWins increments them through the indexer, which throws on a missing key.
    /// </summary>
    private Dictionary<int, int> fightStat = new Dictionary<int, int>();

    #endregion

    #region Instance

    public static FightCalculatorWindow Get
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Loads the window prefab, marks it modal with a fader and no dismissal by outside touch, and
    /// shows it with the given parameters.
    /// </summary>
    public static void Show(FightCalculatorWindowParams showParams)
    {
        if (_instance != null)
        {
            return;
        }
        _instance = BaseWindow.Load("FightCalculatorWindow") as FightCalculatorWindow;
        _instance.Params.queueType = WindowQueue.Type.New;
        _instance.Params.needFader = true;
        _instance.Params.isModal = true;
        _instance.Params.allowTouchOutside = false;
        _instance.InternalShow(showParams);
    }

    #endregion

    #region Functions


    public override void OnShow()
    {
        base.OnShow();
        _instance = this;
    }

    public override void OnHide()
    {
        base.OnHide();
        _instance = null;
    }

    /// <summary>
    /// RUN one fign
    /// </summary>
    public void OnOneFight()
    {
        // Cleared before GetTeamsQueue, which appends this fight's queue lines.
        log.Clear();
        bool teamsCreated = this.GetTeamsQueue();
        // False when either team has an empty cell; the user sees the no-pokemon message and
        // nothing is simulated or written.
        if (!teamsCreated)
        {
            MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("trainer_no_pokemon.info")
                                                        , LocalizationManager.GetTranslate("trainer_no_pokemon.title")
                                                       , string.Empty 
                                                       , null, "OK", null
                                                       , "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));
            return;
        }

        
        // Resets both counters to 0, adding the keys on first use, so the result covers only this
        // run.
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

        // One fight adds exactly one win to fightStat[1] or fightStat[2], so the result reads 1:0
        // or 0:1.
        this.StartFight();

        MessageWindow.Show(new MessageWindowParams(string.Format("TEAM 1 wins:{0} TEAM 2 wins:{1}", fightStat[1], fightStat[2])
                                                        , "FIGHT RESULT", string.Empty
                                                        , null, "OK", null
                                                        , "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));

        log.Add("------------ RESULT ------------");
        log.Add(string.Format("TEAM 1 wins:{0} TEAM 2 wins:{1}", fightStat[1], fightStat[2]));
        log.Add("--------------------------------------");

        this.WriteLog();
    }

    /// <summary>
    /// Rung 100 fights 
    /// </summary>
    public void OnHundredFight()
    {
        log.Clear();

        // Counters are reset once, before the loop, so they total all hundred fights, e.g. 63 and
        // 37.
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
        

        for (int i = 0; i < 100; i++)
        {
            // Each iteration rebuilds the teams, giving new records with full HP and cleared win
            // flags and a fresh pairing, so fights share only the counters and the log.
            bool teamsCreated = this.GetTeamsQueue();
            // Nothing in the loop changes the cells, so this fails on the first iteration or
            // never; on failure no file is written.
            if (!teamsCreated)
            {
                MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("trainer_no_pokemon.info")
                                                            , LocalizationManager.GetTranslate("trainer_no_pokemon.title")
                                                           , string.Empty
                                                           , null, "OK", null
                                                           , "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));
                return;
            }
            this.StartFight();
        }


        MessageWindow.Show(new MessageWindowParams(string.Format("TEAM 1 wins:{0} TEAM 2 wins:{1}", fightStat[1], fightStat[2])
                                                , "FIGHT RESULT", string.Empty
                                                , null, "OK", null
                                                , "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE));

        log.Add("------------ RESULT ------------");
        log.Add(string.Format("TEAM 1 wins:{0} TEAM 2 wins:{1}", fightStat[1], fightStat[2]));
        log.Add("--------------------------------------");

        this.WriteLog();
    }

    /// <summary>
    /// Returns true only when all six cells are filled. For each filled cell it parses the level
    /// text, looks up that pixelmon's level data, and copies its hp and damage into a new
    /// PixelmonFightData tagged with the team number. HP is the copy the fight reduces, so the
    /// level data is left untouched.
    /// </summary>
    private bool GetTeamsQueue()
    {
        listTeam1.Clear();

        PixelmonFightData fightData = new PixelmonFightData();

        if (team1cell1.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team1cell1.pixelmonData;

            int level = 1;
            int.TryParse(team1cell1.level.value, out level);
            
            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team1cell1.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 1;
            listTeam1.Add(fightData);
            
        }

        if (team1cell2.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team1cell2.pixelmonData;
            
            int level = 1;
            int.TryParse(team1cell2.level.value, out level);

            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team1cell2.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 1;
            listTeam1.Add(fightData);
        }

        if (team1cell3.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team1cell3.pixelmonData;

            int level = 1;
            int.TryParse(team1cell3.level.value, out level);
            
            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team1cell3.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 1;
            listTeam1.Add(fightData);
        }

        listTeam2.Clear();

        if (team2cell1.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team2cell1.pixelmonData;
 
            int level = 1;
            int.TryParse(team2cell1.level.value, out level);
            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team2cell1.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 2;
            listTeam2.Add(fightData);
        }

        if (team2cell2.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team2cell2.pixelmonData;

            int level = 1;
            int.TryParse(team2cell2.level.value, out level);
            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team2cell2.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 2;
            listTeam2.Add(fightData);
        }

        if (team2cell3.pixelmonData != null)
        {
            fightData = new PixelmonFightData();
            fightData.pixelMon = team2cell3.pixelmonData;

            int level = 1;
            int.TryParse(team2cell3.level.value, out level);
            var pixelLevelData = UserPixelmonController.Get.GetPixelmonLevelByLevel(team2cell3.pixelmonData.id, level);
            fightData.level = pixelLevelData;
            fightData.HP = pixelLevelData.hp;
            fightData.damage = pixelLevelData.damage;
            fightData.team = 2;
            listTeam2.Add(fightData);
        }

        // With any cell empty, both lists are emptied so no partial team is left, and the caller
        // shows a message instead of fighting.
        if (listTeam1.Count != 3 || listTeam2.Count != 3)
        {
            listTeam1.Clear();
            listTeam2.Clear();
            return false;
        }

        //shuffle mons
        listTeam1.Shuffle();
        // The two lists are shuffled separately, and from here on listTeam1[i] is paired with
        // listTeam2[i]; the queue lines below record those pairs.
        listTeam2.Shuffle();

        log.Add("------------ QUEUE MOVES ------------");
        for (int i = 0; i < listTeam1.Count; i++)
        {
            var mon = LocalizationManager.GetTranslate(listTeam1[i].pixelMon.title);
            var op = LocalizationManager.GetTranslate(listTeam2[i].pixelMon.title);

            string message = string.Format("Pixelmon:{0} : Opponent:{1}", mon, op);
            log.Add(message);
        }
        log.Add("--------------------------------------");

        return true;
    }

    /// <summary>
    /// Runs one fight. Each pass of the outer loop is a round in which every undecided pair
    /// exchanges hits. The loop stops once CheckCommandWins reports all pairs decided and has
    /// credited the winning team.
    /// </summary>
    private void StartFight()
    {
        // Rises by one per pair hit plus one per undecided round, and labels the log steps.
        // Example: a round with all three pairs undecided raises it by 4.
        int stepCounter = 0;

        log.Add("------------ START FIGHT ------------");

        while (true)
        {
            for (int i = 0; i < listTeam1.Count; i++)
            {
                var mon1 = listTeam1[i];
                var mon2 = listTeam2[i];

                // if one of them was win pass
                if (mon1.isWin || mon2.isWin)
                {
                    // A decided pair no longer attacks, so its HP values stay where they ended.
                    continue;
                }

                //hit
                this.PairHit(mon1, mon2, stepCounter++);
            }

            //check wins
            if (this.CheckCommandWins())
            {
                break;
            }

            // Stops a fight that cannot end, for example when neither side's damage brings the
            // other's HP to 0. Once the counter is past 200 after an undecided round, the method
            // throws. The exception leaves OnOneFight or OnHundredFight before any result is shown
            // or written.
            if (stepCounter++ > 200)
            {
                throw new ArgumentOutOfRangeException("[FightCalculatorWindow::StartFight] Fight steps is greater 1000. WTF??!!!");
            }
        }

        log.Add("------------ END FIGHT ------------");
    }

    /// <summary>
    /// Resolves one exchange. Both hits land before any HP is checked, so a pixelmon brought to 0
    /// or below still strikes back in the same step. The pair is decided if either HP is at or
    /// below 0; if neither is, no flag is set and the pair fights again next round.
    /// </summary>
    private void PairHit(PixelmonFightData mon, PixelmonFightData opponent, int step)
    {
        this.OneHit(mon, opponent, step);
        this.OneHit(opponent, mon, step);

        PixelmonFightData winner = null;
        PixelmonFightData loser = null;

        if (mon.HP <= 0 && opponent.HP <= 0)
        {
            // When both fall together the winner is a coin flip: Range with int arguments returns
            // 0 or 1, and 0 gives the win to mon.
            int play = UnityEngine.Random.Range(0, 2);
            winner = play == 0 ? mon : opponent;
            loser = play == 0 ? opponent : mon;

            winner.isWin = true;
            loser.isWin = false;
        }
        else if (mon.HP <= 0)
        {
            winner = opponent;
            loser = mon;
            // Only the winner's flag is set; the loser's isWin stays false, which CheckCommandWins
            // reads as a loss.
            opponent.isWin = true;
        }
        else if (opponent.HP <= 0)
        {
            winner = mon;
            loser = opponent;
            mon.isWin = true;
        }


        if (winner != null && loser != null)
        {
            log.Add(string.Format("Pokemon: {0} from team: {1} wins Pokemon: {2} from team: {3}",
                LocalizationManager.GetTranslate(winner.pixelMon.title), winner.team,
                LocalizationManager.GetTranslate(loser.pixelMon.title), loser.team));
        }
    }

    /// <summary>
    /// Applies one attack from mon to opponent. The attacker's element data is searched for an
    /// entry matching the defender's element type, and that entry's chance and value drive a
    /// possible crit. Base damage plus any crit is subtracted from opponent.HP with no floor, so HP
    /// can go negative.
    /// </summary>
    private void OneHit(PixelmonFightData mon, PixelmonFightData opponent, int step)
    {
        //hit

        //get crit from element tables

        var monElement = ArtikulController.Get.GetElementData(mon.pixelMon.elementTypeDataID);

        var opponentElement = ArtikulController.Get.GetElementData(opponent.pixelMon.elementTypeDataID);
        // Both stay 0 when the attacker's element lists no entry for the defender's type, and with
        // chance 0 the roll below never passes.
        int critChance = 0;
        float critValue = 0;

        var listCrit = monElement.critElementList;

        // Only the first matching entry is used.
        for (int i = 0; i < listCrit.Count; i++)
        {
            if (opponentElement.elementType == listCrit[i].critElemetType)
            {
                critChance = listCrit[i].critChance;
                critValue = listCrit[i].critValue;
                break;
            }
        }

        var damage = mon.damage;

        bool isAbility = false;

        int critDamage = 0;
        //crit chance hit
        if (UnityEngine.Random.Range(0, 100) < critChance)
        {
            // critValue is a percentage of base damage and the cast truncates it. Damage 40 with
            // critValue 50 gives 20 extra. With no matching entry critValue is 0, so any passing
            // roll adds 0. The roll is 0..99, so critChance 30 passes on 30 of 100 rolls.
            critDamage = (int)(damage * (critValue / 100f));
        }

        // Example: damage 40 plus a crit of 20 removes 60 HP; from 50 HP that leaves -10, which
        // PairHit treats as defeated.
        opponent.HP -= damage + critDamage;

        string monTitle = LocalizationManager.GetTranslate(mon.pixelMon.title);
        string opponentTitle = LocalizationManager.GetTranslate(opponent.pixelMon.title);


        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendLine("step:" + step + ": " + monTitle );
        builder.AppendLine("attack: " + opponentTitle + " isAbility: " + isAbility + " deal: " + damage + ", & crit: " + critDamage);
        builder.AppendLine(opponentTitle + " remains: " + opponent.HP +"HP");

        // Each hit adds one multi-line entry, so the file shows every step.
        log.Add(builder.ToString());
    }

    /// <summary>
    /// Returns true only when every pair has a winner, and then credits the fight to the team that
    /// won more pairs. Team 2 gets the point whenever team 1 does not win strictly more. With three
    /// pairs a tie cannot occur: 2 pairs to 1 gives fightStat[1]++, and 1 to 2 gives
    /// fightStat[2]++.
    /// </summary>
    private bool CheckCommandWins()
    {
        int wins = 0;
        int loses = 0;

        for (int i = 0; i < listTeam1.Count; i++)
        {
            var mon = listTeam1[i];
            var opp = listTeam2[i];

            // Any undecided pair means the fight goes on, so nothing is counted.
            if (!mon.isWin && !opp.isWin)
            {
                return false;
            }

            if (mon.isWin)
            {
                wins++;
            }
            else
            {
                loses++;
            }
        }

        if (wins > loses)
        {
            fightStat[1]++;
        }
        else
        {
            fightStat[2]++;
        }
        return true;
    }

    /// <summary>
    /// Saves every collected log line to a new text file.
    /// </summary>
    private void WriteLog()
    {
        string path = Application.dataPath;
        // In the editor dataPath ends in "Assets", so removing that ending leaves the project folder.
        if (path.EndsWith("Assets"))
            path = path.Substring(0, path.Length - "Assets".Length);
        // The name uses the integer part of Utility.Time. File.WriteAllLines replaces an existing
        // file, so two runs with the same value share one file and the later run's lines are kept.
        path = Path.Combine(path, "log_" + (int)Utility.Time + ".txt"); 

        File.WriteAllLines(path, log.ToArray());
    }
    #endregion

}
