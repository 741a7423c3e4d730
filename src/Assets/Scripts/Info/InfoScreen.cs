/*
 * Slides an info panel down into view and back up, with two page buttons that slide outward after
 * the panel arrives and back inward before it leaves. Each step is queued on
 * MoveController.ObjToMove, and the finish action of one move queues the next: ShowInfo, then
 * ShowPageButtons, then _animEnd; or HidePageButtons, then HideInfo, then _animEnd. The
 * _animProcess flag blocks new toggles until such a chain ends. Paging through five sprites cycles
 * with wraparound.
 */
using System.Collections.Generic;
using static Assets.Scripts.StateController;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class InfoScreen : MonoBehaviour
{
    public List<GameObject> InfoScreens;

    public List<Sprite> InfoSprites;

    public List<GameObject> PageButtons;
    private Vector3 InfoCoods;

    private int _currentId;
    private int _lastId;

    private bool _animProcess;

    private Vector2 _scale;

    public bool InfoShowing;

    private List<Vector3> _pageButtonsCoods = new List<Vector3>();

    /// <summary>
    /// Offsets are multiplied by the canvas scale's x, on both axes. Button 0 starts 170 units
    /// right and button 1 starts 170 units left of their placed positions, and the panel starts 750
    /// units above its home position.
    /// </summary>
    private void Start()
    {
        _scale = FindObjectOfType<Canvas>().transform.localScale;
        for (var i = 0; i < PageButtons.Count; i++)
        {
            _pageButtonsCoods.Add(PageButtons[i].transform.position);
        }

        PageButtons[0].transform.position += new Vector3((170 * _scale.x), 0, 0);
        PageButtons[1].transform.position += new Vector3((-170 * _scale.x), 0, 0);

        InfoCoods = gameObject.transform.position;
        gameObject.transform.position += new Vector3(0, 750 * _scale.x, 0);
    }

    private void Update()
    {

    }

    public void InfoMain()
    {
        if (_animProcess)
        {
            return;
        }

        // InfoShowing flips as soon as the first move is queued, not when the animation finishes.
        if (InfoShowing)
        {
            HidePageButtons();
        }
        else
        {
            ReadyToSpinState.PlayerAction = false;
            StateController.SoundController.PlayAudio(37, 3);
            ShowInfo();
        }

        InfoShowing = !InfoShowing;
        print("end " + InfoShowing);
    }

    public void ShowPageButtons()
    {
        // Targets are worked out from the current position when the move is queued, so each offset
        // undoes the matching one from Start.
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = PageButtons[0],
            PosToMov = PageButtons[0].transform.position - new Vector3((170 * _scale.x), 0, 0),
            Speed = 5
        });
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = PageButtons[1],
            PosToMov = PageButtons[1].transform.position + new Vector3((170 * _scale.x), 0, 0),
            Speed = 5, PlayAction = true, Action = () => _animEnd()
        });
    }

    public void HidePageButtons()
    {
        _animProcess = true;
        // The move of button 1 carries the next step, so the panel begins to rise only after that
        // button has moved.
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = PageButtons[0],
            PosToMov = PageButtons[0].transform.position + new Vector3((170 * _scale.x), 0, 0),
            Speed = 5
        });
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = PageButtons[1],
            PosToMov = PageButtons[1].transform.position - new Vector3((170 * _scale.x), 0, 0),
            Speed = 5, PlayAction = true, Action = () => HideInfo()
        });
    }

    public void ShowInfo()
    {
        _animProcess = true;
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = gameObject,
            PosToMov = InfoCoods,
            Speed = 25, PlayAction = true, Action = () => ShowPageButtons()
        });
    }

    public void HideInfo()
    {
        // PlayerAction is set back to true at once, while the panel is still rising.
        _animProcess = true;
        MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = gameObject,
            PosToMov = gameObject.transform.position + new Vector3(0, 750 * _scale.x, 0),
            Speed = 15f,
            PlayAction = true,
            Action = () => _animEnd()
        });
        ReadyToSpinState.PlayerAction = true;
    }

    private void _animEnd()
    {
        _animProcess = false;
    }

    public void PressedPage(bool next)
    {
        StateController.SoundController.PlayAudio(16, 2);
        _lastId = _currentId;
        // Indexes wrap over 0 to 4: going next from 4 gives 5, which becomes 0; going back from 0
        // gives -1, which becomes 4.
        if (next)
        {
            _currentId++;
            if (_currentId == 5)
                _currentId = 0;
        }
        else
        {
            _currentId--;
            if (_currentId == -1)
                _currentId = 4;
        }

        _showPage();
    }

    private void _showPage()
    {
        // The previous page's sprite is set on the second screen first, and then both screens
        // start their animations.
        InfoScreens[1].GetComponent<Image>().sprite = InfoSprites[_lastId];
        SpriteAnimationController.StartAnimation(InfoScreens[0], new List<Sprite> {InfoSprites[_currentId]}, 1, false,
            true,
            -1);
        SpriteAnimationController.StartAnimation(InfoScreens[1],
            new List<Sprite> {WinAnimController.FreeGameBonusBlocksSprites[0]}, 2, false, true, -1);
    }
}
