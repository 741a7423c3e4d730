/*
 * Runs a card-guessing double-up round. StartDouble slides the panel down one screen height, and
 * on arrival _startEnd deals a face-up card 0 and fans out the other cards. ClickCard reveals the
 * rest and lifts the chosen one, then _checkDoubleResults compares the two values and either deals
 * again with _startEnd or leaves through ExitDouble and _endExitDouble. Card values come from
 * MathModule.SpinModel.WinModel.DoubleCards, and the win amount is kept by ButtonController.
 * _canClick, _doubleStep and _repeatList carry state between rounds.
 */
using System.Collections.Generic;
using System.Linq;
using static Assets.Scripts.StateController;
using static MathInitilize;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class DoubleRound : MonoBehaviour
{
    /// <summary>
    /// Indexed as [suit][value]. Start adds the lists in the order Chirva, Kresta, Buba, Pika, so
    /// suit 0–3 follows that order, and each list is sorted by sprite name, so a value indexes that
    /// sorted order.
    /// </summary>
    public List<List<Sprite>> AllCardsSprites = new List<List<Sprite>>();

    public Sprite Rubaha;

    public List<GameObject> Cards;

    /// <summary>
    /// Home positions captured in Start, index-aligned with Cards; each deal moves the cards back
    /// to these.
    /// </summary>
    public List<Vector3> CardsCoods;

    public List<Image> CardsImg;

    public List<Sprite> Chirva;

    public List<Sprite> Kresta;

    public List<Sprite> Buba;

    public List<Sprite> Pika;

    public Text CanWinTxt;

    /// <summary>
    /// True only from the end of a deal until the first click, so each round accepts one pick.
    /// </summary>
    private bool _canClick;

    /// <summary>
    /// Counts resolved rounds in the current session and decides when a win or a draw ends the
    /// session; _endExitDouble resets it to zero.
    /// </summary>
    private int _doubleStep;

    private int cardPoint;

    /// <summary>
    /// Holds keys made of the suit digit followed by the card value, e.g. suit 2 with value 11
    /// gives "211". Suits are single digits, so keys cannot collide.
    /// </summary>
    private List<string> _repeatList = new List<string>();

    private Vector2 _scale;

    private void Start()
    {
        for (var i = 0; i < Cards.Count; i++)
        {
            CardsCoods.Add(Cards[i].transform.position);
        }

        Chirva = Chirva.OrderBy(obj => obj.name).ToList();
        AllCardsSprites.Add(Chirva);
        Kresta = Kresta.OrderBy(obj => obj.name).ToList();
        AllCardsSprites.Add(Kresta);
        Buba = Buba.OrderBy(obj => obj.name).ToList();
        AllCardsSprites.Add(Buba);
        Pika = Pika.OrderBy(obj => obj.name).ToList();
        AllCardsSprites.Add(Pika);
        // The canvas scale converts the 250-unit stacking offset into world units.
        _scale = FindObjectOfType<Canvas>().transform.localScale;

        // Parks the panel one screen height above its place; StartDouble and ExitDouble move it by
        // the same amount.
        gameObject.transform.position = new Vector2(gameObject.transform.position.x,
            gameObject.transform.position.y +
            Screen.height);
        gameObject.SetActive(false);
    }

    private void _setStartPosition()
    {
        // Every card is stacked at one spot 250 scaled units above card 2, so the deal fans them
        // out from there.
        var pos = new Vector3(Cards[2].transform.position.x, Cards[2].transform.position.y + 250 * _scale.x,
            Cards[2].transform.position.z);
        for (var i = 0; i < Cards.Count; i++)
        {
            Cards[i].transform.position = pos;
        }
    }

    public void StartDouble()
    {
        gameObject.SetActive(true);
        for (var i = 0; i < Cards.Count; i++)
        {
            Cards[i].SetActive(false);
        }

        // The slide carries _startEnd as its action, and _startEnd deals the round.
        MoveController.ObjToMove.Add(new MoveModel
        {
            Action = () => _startEnd(),
            Obj = gameObject,
            PlayAction = true,
            PosToMov = new Vector2(gameObject.transform.position.x,
                                   gameObject.transform.position.y - Screen.height),
            Speed = 50f
        });
        StateController.SoundController.PlayAudio(37, 3);
    }

    private void _startEnd()
    {
        for (var i = 0; i < Cards.Count; i++)
        {
            Cards[i].SetActive(true);
        }

        _setStartPosition();
        _repeatList = new List<string>();
        // DoubleCards is read after this call: index 0 is shown face up now, and the other indices
        // are revealed on click.
        MathInitilize.MathModule.DoubleMath();
        ReadyToSpinState.PlayerAction = true;
        // Shows the amount the player would hold after winning this round.
        CanWinTxt.text = (StateController.ButtonController.WinNum * 2).ToString();
        var suit = Random.Range(0, 4);
        _repeatList.Add("" + suit + "" + MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[0]);
        CardsImg[0].sprite = AllCardsSprites[suit][MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[0]];
        gameObject.SetActive(true);
        for (var i = 0; i < Cards.Count; i++)
        {
            // Speed scales with distance, so farther cards move faster.
            MoveController.ObjToMove.Add(new MoveModel
            {
                Obj = Cards[i],
                PosToMov = CardsCoods[i],
                Speed = 0.075f * Vector2.Distance(Cards[i].transform.position, CardsCoods[i])
            });
        }

        StateController.SoundController.PlayAudio(17, (int)EnumAudioMixer.Sounds);
        _canClick = true;
    }

    public void ClickCard(int id)
    {
        if (!_canClick)
        {
            return;
        }

        StateController.SoundController.PlayAudio(17, 3);
        ReadyToSpinState.PlayerAction = false;
        _canClick = false;
        // Starts at 1 because card 0 was already dealt face up in _startEnd.
        for (var i = 1; i < Cards.Count; i++)
        {
            int suit;
            // Re-rolls the suit until its key is unused, so no suit and value pair appears twice
            // in one round.
            do
            {
                suit = Random.Range(0, 4);
            }
            while (_repeatList.Contains("" + suit + "" + MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[i]));
            _repeatList.Add("" + suit + "" + MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[i]);
            CardsImg[i].sprite = AllCardsSprites[suit][MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[i]];
        }

        // Lifts the picked card by 75 units, which are not scaled by _scale, unlike the stacking
        // offset.
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = Cards[id],
            PosToMov = new Vector3(Cards[id].transform.position.x, Cards[id].transform.position.y + 75,
                           Cards[id].transform.position.z), Speed = 20
        });
        cardPoint = MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[id];
        // The delay lets the lift play before the cards are gathered.
        StateController.WaitController.Wait(0.5f, _checkDoubleResults);
    }

    private void _checkDoubleResults()
    {
        _doubleStep++;
        // The face-up card is higher than the pick, so the player loses: the win is zeroed and the
        // session ends.
        if (MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[0] > cardPoint)
        {
            print("Loose");
            StateController.ButtonController.SetWin(0);
            CanWinTxt.text = "0";
            StateController.SoundController.PlayAudio(22, 2);

            var startPos = new Vector3(Cards[2].transform.position.x,
                Cards[2].transform.position.y + 250 * _scale.x,
                Cards[2].transform.position.z);
            for (var i = 0; i < Cards.Count; i++)
            {
                CardsImg[i].sprite = Rubaha;
                MoveController.ObjToMove.Add(new MoveModel
                {
                    Obj = Cards[i],
                    PosToMov =
                        startPos,
                    Speed = 0.075f *
                      Vector2.Distance(
                        Cards[i].transform.position, startPos)
                });
            }
          StateController.WaitController.Wait(0.05f,_playCardSound);
            StateController.WaitController.Wait(0.5f, ExitDouble);


        }

        // The pick is higher, so the win doubles, e.g. WinNum 10 gives SetWin(20).
        if (MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[0] < cardPoint)
        {
            print("Win");
            StateController.ButtonController.SetWin(StateController.ButtonController.WinNum * 2);
            CanWinTxt.text = (StateController.ButtonController.WinNum * 2).ToString();
            var startPos = new Vector3(Cards[2].transform.position.x,
                Cards[2].transform.position.y + 250 * _scale.x,
                Cards[2].transform.position.z);
            for (var i = 0; i < Cards.Count; i++)
            {
                CardsImg[i].sprite = Rubaha;
                MoveController.ObjToMove.Add(new MoveModel
                {
                    Obj = Cards[i],
                    PosToMov =
                        startPos,
                    Speed = 0.075f *

                      Vector2.Distance(
                        Cards[i].transform.position, startPos)
                });
            }
          StateController.WaitController.Wait(0.05f,_playCardSound);
            // The clip index rises with each win, e.g. the second win plays 24.
            StateController.SoundController.PlayAudio(22 + _doubleStep, 2);
            // The fifth win ends the session; earlier wins deal again after 1 second.
            if (_doubleStep >= 5)
            {
                StateController.WaitController.Wait(0.5f, ExitDouble);
            }
            else
            {
                StateController.WaitController.Wait(1, _startEnd);
            }
        }

        // Equal values keep the win unchanged; the fourth resolved round ends the session, and
        // earlier ones deal again.
        if (MathInitilize.MathModule.SpinModel.WinModel.DoubleCards[0] == cardPoint)
        {
            print("Draw");
            var startPos = new Vector3(Cards[2].transform.position.x,
                Cards[2].transform.position.y + 250 * _scale.x,
                Cards[2].transform.position.z);
            for (var i = 0; i < Cards.Count; i++)
            {
                CardsImg[i].sprite = Rubaha;
                MoveController.ObjToMove.Add(new MoveModel
                {
                    Obj = Cards[i],
                    PosToMov =
                        startPos,
                    Speed = 0.075f *

                      Vector2.Distance(
                        Cards[i].transform.position, startPos)
                });
            }
        StateController.WaitController.Wait(0.05f,_playCardSound);
            if (_doubleStep >= 4)
            {
                StateController.WaitController.Wait(0.5f, ExitDouble);
            }
            else
            {
                StateController.WaitController.Wait(1, _startEnd);
            }
        }
    }

      private void _playCardSound()
      {
    StateController.SoundController.PlayAudio(17, (int)EnumAudioMixer.Sounds);
      }

    public void ExitDouble()
    {
        MoveController.ObjToMove.Add(new MoveModel
        {
            Action = () => _endExitDouble(),
            Obj = gameObject,
            PlayAction = true,
            PosToMov = new Vector2(gameObject.transform.position.x,
                         gameObject.transform.position.y +
                         Screen.height),
            Speed = 50f
        });
    }

    private void _endExitDouble()
    {
        // A positive win is handed to ReadyToSpinState.TakeWin; after a loss it is already zero
        // and nothing is taken.
        if (StateController.ButtonController.WinNum > 0)
        {
            ReadyToSpinState.TakeWin();
        }

        ReadyToSpinState.PlayerAction = true;
        ReadyToSpinState.IsDouble = false;
        _doubleStep = 0;
        CanWinTxt.text = string.Empty;
        gameObject.SetActive(false);
        // Restacks the cards for the next StartDouble.
        _setStartPosition();
    }
}
