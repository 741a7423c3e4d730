/*
 * Runs a three-round bonus game on the canvas, using results that MathInitilize.MathModule puts
 * into SpinModel.WinModel for each round. StartBonus closes two sliding walls. CloseWalls and the
 * parameterless OpenWall then call each other through delays on StateController.WaitController,
 * and _roundID picks which round opens, with -1 meaning the bonus is ending. Player input arrives
 * through OpenWall(int), ClickVases, PlayRuchagAnim and FinalClick, each gated by _readyToClick
 * and _step. Wins are counted into WinNum one slice per FixedUpdate, and EndBonus hands WinNum to
 * ButtonController before the closing animation runs.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class Bonus : MonoBehaviour
{
    /// <summary>
    /// Round panels indexed by _roundID (0, 1, 2). OpenWall shows them, and EndFirstStep,
    /// EndSecondStep and the closing branch hide them. The parent of Rounds[0] also serves as the
    /// temporary parent for the win banner.
    /// </summary>
    public List<GameObject> Rounds;
    /// <summary>
    /// The two covering walls. Start records positions only for indices 0 and 1, so the loops over
    /// Walls expect exactly two entries.
    /// </summary>
    public List<GameObject> Walls;

    public List<Sprite> NextSprites;
    // Первая часть анимации бонуса.
    public List<GameObject> FirstStepWinObjects;
    /// <summary>
    /// Filled in Start with each FristStepWalls starting position, so EndFirstStep can put walls
    /// back after they have slid away.
    /// </summary>
    public List<Vector3> FristStepWallsCoods = new List<Vector3>();
    /// <summary>
    /// Index 0 is shown for a result of 1 and index 1 for a result of 2, for the left, centre and
    /// right slots in _firstRound.
    /// </summary>
    public List<Sprite> FristStepResultSpritesLeft;
    public List<Sprite> FristStepResultSpritesRight;
    public List<Sprite> FristStepResultSpritesCenter;
    public List<GameObject> FristStepWalls;
    public GameObject NextLevel;
    // Вторая часть бонуса.
    public List<GameObject> SecondRuchagGO;
    public List<GameObject> SecondVasesGO;
    public List<Sprite> RuchagSprites;
    public List<Sprite> VasesSprites;
    public List<GameObject> SecondDoors;
    /// <summary>
    /// Filled in Start with each door's starting position, so EndSecondStep can put the doors back.
    /// </summary>
    public List<Vector3> SecondDoorsCood;

    /// <summary>
    /// Running bonus total. ChangeBonusWin is its only writer in this class, which keeps WinTxt in
    /// step with it.
    /// </summary>
    public int WinNum;
    public Text WinTxt;

    public List<GameObject> FinalGO;
    public List<Text> FinalTxt;
    // Id текущего раунда.
    private int _roundID;
    // Текущий шаг между кругами.
    private int _step;
    // Есть ли возможность нажимать на объекты.
    private bool _readyToClick;
    // Нужно ли изменять размер текстуры следующего уровня при его показе (требуется новый размер и позиция).
    private bool _changeSizeNextLevel;
    /// <summary>
    /// While true, FixedUpdate moves _moneyWin into WinNum, _getMoneyStep at a time.
    /// </summary>
    private bool _gettingMoney;
    private int _getMoneyStep;
    private int _moneyWin;
    /// <summary>
    /// Vases already picked in round 1, so each vase can pay only once.
    /// </summary>
    private List<int> _clickedVases;
    /// <summary>
    /// Closed and open positions of Walls, stored at the same index as each wall.
    /// </summary>
    private List<Vector3> _wallsCloseCoods = new List<Vector3>();
    private List<Vector3> _wallsOpenCoods = new List<Vector3>();
    /// <summary>
    /// Canvas local scale, used to scale the pixel offsets of the win banner and WinTxt.
    /// </summary>
    private Vector2 _scale;
    /// <summary>
    /// The win banner's parent before it is borrowed. _changeParent puts the banner back under it.
    /// </summary>
    private Transform _tmpParent;


    private void Start()
    {
        // The walls' positions at Start count as closed. Open is 818 to the right of wall 0 and
        // 764 to the left of wall 1.
        _wallsCloseCoods.Add(Walls[0].transform.position);
        _wallsCloseCoods.Add(Walls[1].transform.position);
        _wallsOpenCoods.Add(new Vector2(Walls[0].transform.position.x + 818, Walls[0].transform.position.y));
        _wallsOpenCoods.Add(new Vector2(Walls[1].transform.position.x - 764, Walls[1].transform.position.y));

        for (int i = 0; i < FristStepWalls.Count; i++)
        {
            FristStepWallsCoods.Add(FristStepWalls[i].transform.position);
        }

        for (int i = 0; i < SecondDoors.Count; i++)
        {
            SecondDoorsCood.Add(SecondDoors[i].transform.position);
        }

        _scale = FindObjectOfType<Canvas>().transform.localScale;
    }

    private void ChangeBonusWin(int newWin)
    {
        WinNum = newWin;
        WinTxt.text = WinNum.ToString();
    }

    private void FixedUpdate()
    {
        // Example: _moneyWin 3000 gives a step of 60. Fifty ticks add 60 each, then the 51st tick
        // adds the remaining 0 and stops, so WinNum grows by 3000.
        if (_gettingMoney)
        {
            if (_moneyWin - _getMoneyStep >= 0)
            {
                ChangeBonusWin(WinNum + _getMoneyStep);
                _moneyWin -= _getMoneyStep;
            }
            else
            {
                ChangeBonusWin(WinNum + _moneyWin);
                _moneyWin = 0;
                _gettingMoney = false;

                // Only the final round ends the bonus from here. Earlier rounds schedule EndBonus
                // from their click handlers.
                if (_roundID == 2)
                    StateController.WaitController.Wait(1.5f, EndBonus);
            }
        }
    }

    /// <summary>
    /// Entry point. It resets round, step and total, then starts the wall cycle that leads into
    /// round 0.
    /// </summary>
    public void StartBonus()
    {
        print("StartBonus");
        _roundID = 0;
        _step = 0;
        _readyToClick = false;
        WinTxt.text = string.Empty;
        ChangeBonusWin(0);
        WinTxt.gameObject.SetActive(true);
        CloseWalls();
    }

    private void CloseWalls()
    {

        StateController.SoundController.PlayAudio(14, 2);

        for (int i = 0; i < Walls.Count; i++)
        {
            Walls[i].SetActive(true);
            // Each wall snaps to its open position and then slides shut at speed 30, so the cover
            // always animates in.
            Walls[i].transform.position = _wallsOpenCoods[i];
            StateController.MoveController.ObjToMove.Add(new MoveModel {Obj = Walls[i], PosToMov = _wallsCloseCoods[i], Speed = 30f});
        }

        // In any round other than -1, the walls reopen 1.5 s later on the next round. A value of
        // -1 runs the closing sequence instead.
        if (_roundID != -1)
        {
            StateController.WaitController.Wait(1.5f, OpenWall);
        }
        else
        {
            // The banner is re-parented under the round panels, given the total and moved down by
            // 500 canvas-scaled units. Its arrival triggers _showWin.
            _tmpParent = StateController.WinAnimController.MainBlock.transform.parent;
            StateController.WinAnimController.MainBlock.transform.SetParent(Rounds[0].transform.parent);
            StateController.WinAnimController.MainBlock.transform.GetChild(0).GetComponent<Text>().text = WinNum.ToString();
            StateController.MoveController.ObjToMove.Add(new MoveModel{Obj = StateController.WinAnimController.MainBlock, PosToMov = StateController.WinAnimController.MainBlock.transform.position + new Vector3(0, -500 * _scale.x, 0), Speed = 10f, PlayAction = true, Action = _showWin });
        }
    }

    private void _showWin()
    {
        // Holds the lowered banner on screen for 1.5 s before _endShow raises it.
        StateController.WaitController.Wait(1.5f, _endShow);
    }

    private void _endShow()
    {
        StateController.WinAnimController.MainBlock.transform.SetParent(Rounds[0].transform.parent);
        StateController.WinAnimController.MainBlock.transform.GetChild(0).GetComponent<Text>().text = WinNum.ToString();
        // Moves the banner back up by the same amount. _changeParent runs on arrival, while the
        // walls start reopening 0.5 s after this call.
        StateController.MoveController.ObjToMove.Add(new MoveModel { Obj = StateController.WinAnimController.MainBlock, PosToMov = StateController.WinAnimController.MainBlock.transform.position + new Vector3(0, 500*_scale.x, 0), Speed = 10f, PlayAction = true, Action = _changeParent });
        StateController.SoundController.PlayAudio(5, (int)EnumAudioMixer.Sounds);
        StateController.WaitController.Wait(0.5f, OpenWall);
    }

    private void _changeParent()
    {
        // Returns the banner to its saved parent and clears its text, ending the borrow begun in
        // CloseWalls.
        StateController.WinAnimController.MainBlock.transform.SetParent(_tmpParent);
        StateController.WinAnimController.MainBlock.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
    }


    private void OpenWall()
    {
        StateController.SoundController.PlayAudio(15, 2);

        if (_roundID != -1)
        {
            // BonusMath is told the round and fills that round's results before the panel appears
            // and the click handlers read them.
            MathInitilize.MathModule.SpinModel.WinModel.BonusStep = _roundID;
            MathInitilize.MathModule.BonusMath();
            Rounds[_roundID].SetActive(true);
        }

        for (int i = 0; i < Walls.Count; i++)
        {
            StateController.MoveController.ObjToMove.Add(new MoveModel {SetUnActive = true, Obj = Walls[i], PosToMov = _wallsOpenCoods[i], Speed = 30f});
        }

        switch (_roundID)
        {
            // Closing pass: both rounds are reset and the final panel hidden before control
            // returns to WinAnimController.
            case -1:
                EndFirstStep();
                EndSecondStep();
                Rounds[2].SetActive(false);
                StateController.WinAnimController.EndBonus();
                break;
            case 0:
                _step = 0;
                _firstRound();
                break;
            case 1:
                // Round 0 is torn down here because its walls are still in place under the cover.
                EndFirstStep();
                _step = 0;
                _clickedVases = new List<int>();
                // SecondStepBonus is read per vase index in ClickVases.
                List<int> tmpVases = MathInitilize.MathModule.SpinModel.WinModel.SecondStepBonus;

                for (int i = 0; i < tmpVases.Count; i++)
                {
                    print(tmpVases[i]);
                }

                _readyToClick = true;
                break;
            case 2:
                // Round 1's doors and sprites are reset, and the two final multipliers are written
                // into their labels, hidden until FinalClick enables one.
                EndSecondStep();
                FinalTxt[0].text = MathInitilize.MathModule.SpinModel.WinModel.ThirdStepBonus[0].ToString();
                FinalTxt[1].text = MathInitilize.MathModule.SpinModel.WinModel.ThirdStepBonus[1].ToString();
                _readyToClick = true;
                // WinTxt is lifted 60 scaled units for round 2. EndBonus lowers it only when
                // _roundID is 2, so the two moves must stay paired.
                WinTxt.transform.position = new Vector3(WinTxt.transform.position.x, WinTxt.transform.position.y + 60 * _scale.x, WinTxt.transform.position.z);
                FinalGO[0].SetActive(true);
                FinalGO[1].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The final pick multiplies the current total. Example: WinNum 1000 and ThirdStepBonus[id] 3
    /// give _moneyWin 3000, so the total ends at 4000.
    /// </summary>
    public void FinalClick(int id)
    {
        if(!_readyToClick)
            return;
        // Clearing the flag with nothing setting it back allows a single final pick.
        _readyToClick = false;
        FinalGO[id].SetActive(false);
        FinalTxt[id].enabled = true;
        _moneyWin = WinNum * MathInitilize.MathModule.SpinModel.WinModel.ThirdStepBonus[id];
        print("you win " + _moneyWin);
        // A fiftieth of the win per tick. Wins below 50 give 0, which is raised to 1 so counting
        // still finishes.
        _getMoneyStep = _moneyWin/50;

        if (_getMoneyStep <= 0)
            _getMoneyStep = 1;
        _gettingMoney = true;
    }

    /// <summary>
    /// Shows round 0's results. Slot i uses FirstStepBonus[i]: 0 hides the object, 1 and 2 pick
    /// sprite index 0 or 1 for that position.
    /// </summary>
    private void _firstRound()
    {
        List<int> tmpWins = MathInitilize.MathModule.SpinModel.WinModel.FirstStepBonus;
        for (int i = 0; i < tmpWins.Count; i++)
        {
            print(tmpWins[i]);

            switch (tmpWins[i])
            {
                case 0:
                    FirstStepWinObjects[i].SetActive(false);
                    break;
                case 1:
                    // Only positions 0, 1 and 2 get sprites, so a longer result list leaves extra
                    // objects unchanged.
                    switch (i)
                    {
                        case 0:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesLeft[0];
                            break;
                        case 1:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesCenter[0];
                            break;
                        case 2:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesRight[0];
                            break;
                    }

                    break;
                case 2:
                    switch (i)
                    {
                        case 0:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesLeft[1];
                            break;
                        case 1:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesCenter[1];
                            break;
                        case 2:
                            FirstStepWinObjects[i].GetComponent<Image>().sprite = FristStepResultSpritesRight[1];
                            break;
                    }

                    break;
            }
        }

        _readyToClick = true;
    }

    /// <summary>
    /// Round 1 click handler. It is ignored while busy, for a vase already picked, or after three
    /// counted picks.
    /// </summary>
    public void ClickVases(int vasesNum)
    {
        if(!_readyToClick || _clickedVases.Contains(vasesNum) || _step > 2)
            return;

        _readyToClick = false;
        _clickedVases.Add(vasesNum);
        _step++;
        List<int> tmpVases = MathInitilize.MathModule.SpinModel.WinModel.SecondStepBonus;

        StateController.SoundController.PlayAudio(8, (int)EnumAudioMixer.Sounds);

        print(tmpVases[vasesNum]);

        // Result 0 shows sprite 8 and starts a second animation with action 4, leaving clicks
        // blocked. Result 1 pays, and result 2 shows sprite 8 with no win.
        switch (tmpVases[vasesNum])
        {
            case 0:

                StateController.SpriteAnimationController.StartAnimation(SecondVasesGO[vasesNum], new List<Sprite> { VasesSprites[8] }, 2, false, true, -1);
                StateController.SpriteAnimationController.StartAnimation(SecondRuchagGO[vasesNum], new List<Sprite> { RuchagSprites[1] }, 2, false, true, 4);
                // A result of 0 resets the pick count, so the three-pick end below is not reached
                // on this path.
                _step = 0;
                break;
            case 1:
                // Winning vases use the odd sprite vasesNum*2+1, while EndSecondStep restores the
                // even sprite at vasesNum*2.
                StateController.SpriteAnimationController.StartAnimation(SecondVasesGO[vasesNum], new List<Sprite> { VasesSprites[vasesNum*2+1] }, 2, false, true, -1);
                // Random.Range with ints excludes the upper bound, giving 150 to 600 times the
                // bet. It is added to any amount still counting.
                _moneyWin += Random.Range(150, 601) * StateController.ButtonController.BetNum;
                print("you win " + _moneyWin);
                _getMoneyStep = _moneyWin/50;
                StateController.WaitController.Wait(0.5f, _playAudio);

                if (_getMoneyStep <= 0)
                    _getMoneyStep = 1;
                _gettingMoney = true;
                _readyToClick = true;
                break;
            case 2:
                StateController.SpriteAnimationController.StartAnimation(SecondVasesGO[vasesNum], new List<Sprite> { VasesSprites[8] }, 2, false, true, -1);
                _readyToClick = true;
                break;
        }


        // After three picks with no 0 result, the bonus ends 1.5 s later.
        if(_step > 2)
            StateController.WaitController.Wait(1.5f, EndBonus);
    }

    private void _playAudio()
    {
        StateController.SoundController.PlayAudio(6, (int)EnumAudioMixer.Sounds);
    }

    public void PlayRuchagAnim(GameObject go)
    {
        // GetRange(1, 11) plays frames 1 through 11, skipping frame 0 that EndSecondStep restores.
        StateController.SpriteAnimationController.StartAnimation(go, RuchagSprites.GetRange(1, 11), 2, false, false, -1);
        StateController.SoundController.PlayAudio(3, (int)EnumAudioMixer.Sounds);

        StateController.MoveController.ObjToMove.Add(new MoveModel { SetUnActive = true, Obj = SecondDoors[0], PosToMov = SecondDoors[0].transform.position + new Vector3(-300, 0, 0), Speed = 5f});
        StateController.MoveController.ObjToMove.Add(new MoveModel { SetUnActive = true, Obj = SecondDoors[1], PosToMov = SecondDoors[0].transform.position + new Vector3(300, 0, 0), Speed = 5f });

        StateController.SoundController.PlayAudio(9, (int)EnumAudioMixer.Sounds);
        StateController.WaitController.Wait(0.25f, _showNewLevelSecond);
    }

    /// <summary>
    /// Shows the next-level animation over round 1, advances to round 2 and closes the walls 1.5 s
    /// later.
    /// </summary>
    private void _showNewLevelSecond()
    {
        StateController.SoundController.PlayAudio(31, 2);
        NextLevel.transform.position = Rounds[1].transform.position;
        NextLevel.SetActive(true);
        NextLevel.GetComponent<Image>().sprite = NextSprites[0];
        StateController.SpriteAnimationController.StartAnimation(NextLevel, NextSprites, 2, false, false, -1);

        _roundID++;
        StateController.WaitController.Wait(1.5f, CloseWalls);
    }

    /// <summary>
    /// Round 0 click handler, an overload of the scheduled OpenWall(). It accepts at most two
    /// picks, and only for walls still active.
    /// </summary>
    public void OpenWall(int wallNum)
    {
        if(!_readyToClick || !FristStepWalls[wallNum].activeSelf || _step > 1)
            return;
        _readyToClick = false;
        _step++;

        // The wall drops 300 units and is deactivated. _wallOpened re-enables clicks only when the
        // move finishes.
        StateController.MoveController.ObjToMove.Add(new MoveModel {SetUnActive = true, Obj = FristStepWalls[wallNum], PosToMov = FristStepWalls[wallNum].transform.position + new Vector3(0, -300, 0), Speed = 10f, PlayAction = true, Action = _wallOpened });

        if (MathInitilize.MathModule.SpinModel.WinModel.FirstStepBonus[wallNum] == 1)
        {
            StateController.SoundController.PlayAudio(4, (int)EnumAudioMixer.Sounds);
            // 100 to 500 times the current bet, because the int overload of Random.Range excludes
            // 501.
            _moneyWin = Random.Range(100, 501)*StateController.ButtonController.BetNum;
            print("you win " + _moneyWin);
            _getMoneyStep = _moneyWin / 50;

            if (_getMoneyStep <= 0)
                _getMoneyStep = 1;
            _gettingMoney = true;
        }
        else
        {
            StateController.SoundController.PlayAudio(3, (int)EnumAudioMixer.Sounds);
        }

        // A 0 result ends round 0 at once and moves on to round 1. Otherwise the second pick ends
        // the whole bonus. A first pick of 2 pays nothing and allows one more pick.
        if (_step > 1 || MathInitilize.MathModule.SpinModel.WinModel.FirstStepBonus[wallNum] == 0)
        {
            // Setting _step to 2 blocks further picks through the guard above.
            _step = 2;

            if (MathInitilize.MathModule.SpinModel.WinModel.FirstStepBonus[wallNum] == 0)
            {
                NextLevel.transform.position = FristStepWalls[wallNum].transform.position;
                NextLevel.SetActive(true);
                NextLevel.GetComponent<Image>().sprite = NextSprites[0];
                StateController.SoundController.PlayAudio(31, 2);
                StateController.SpriteAnimationController.StartAnimation(NextLevel, NextSprites, 2, false, false, -1);

                _roundID++;
                StateController.WaitController.Wait(1.5f, CloseWalls);
            }
            else
            {
                StateController.WaitController.Wait(1.5f, EndBonus);
            }



            print("end");
        }
    }

    private void _wallOpened()
    {
        _readyToClick = true;
    }

    /// <summary>
    /// Puts every round 0 wall back at its recorded spot and active, ready for the next bonus.
    /// </summary>
    private void EndFirstStep()
    {
        for (int i = 0; i < FristStepWalls.Count; i++)
        {
            FristStepWalls[i].transform.position = FristStepWallsCoods[i];
            FristStepWalls[i].SetActive(true);
        }

        NextLevel.SetActive(false);
        Rounds[0].SetActive(false);
    }

    private void EndSecondStep()
    {
        for (int i = 0; i < SecondDoors.Count; i++)
        {
            SecondDoors[i].transform.position = SecondDoorsCood[i];
        }

       // The vases are reset to the even sprite indices, and the loop below resets every other
       // round 1 object to frame 0.
       SecondVasesGO[0].GetComponent<Image>().sprite = VasesSprites[0];
        SecondVasesGO[1].GetComponent<Image>().sprite = VasesSprites[2];
        SecondVasesGO[2].GetComponent<Image>().sprite = VasesSprites[4];
        SecondVasesGO[3].GetComponent<Image>().sprite = VasesSprites[6];

        for (int i = 0; i < SecondRuchagGO.Count; i++)
        {
            SecondRuchagGO[i].GetComponent<Image>().sprite = RuchagSprites[0];
        }

        NextLevel.SetActive(false);
        Rounds[1].SetActive(false);
    }

    /// <summary>
    /// Adds the bonus total to the main win, then starts the closing cycle with _roundID set to -1.
    /// </summary>
    public void EndBonus()
    {
        StateController.ButtonController.SetWin(StateController.ButtonController.WinNum + WinNum);
        // Undoes the 60-unit lift applied when round 2 opened.
        if(_roundID == 2)
            WinTxt.transform.position = new Vector3(WinTxt.transform.position.x, WinTxt.transform.position.y - 60 * _scale.x, WinTxt.transform.position.z);
        _roundID = -1;
        CloseWalls();
        WinTxt.text = string.Empty;
        WinTxt.gameObject.SetActive(false);
        FinalTxt[0].enabled = false;
        FinalTxt[1].enabled = false;
    }
}
