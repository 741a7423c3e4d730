/*
 * Plays a pop-up for the start of free games: it registers with WinAnimController, grows from zero
 * scale while a looping sprite animation runs, holds, shrinks, then hides and calls
 * WinAnimController.BSEndAnimShow. StartShow must be called to begin, and FixedUpdate drives both
 * phases.
 */
using UnityEngine;
using static Assets.Scripts.StateController;
using Assets.Scripts;

public class FreeGameStartAnim : MonoBehaviour
{
    public GameObject AnimGO;

    private float _speed = 0.025f;
    private bool _endShow;

    private bool _startShow;

    private void Start()
    {
        print(AnimGO);
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        // Registration lets WinAnimController reach this instance once it is hidden.
        WinAnimController.FreeGameAnimation = this;
        gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (_startShow)
        {
            // Each fixed step adds 0.025, so growth to 1 takes about 40 steps.
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + _speed,
                gameObject.transform.localScale.y + _speed, gameObject.transform.localScale.z + _speed);
            if (gameObject.transform.localScale.x >= 1)
            {
                _startShow = false;
                // Holds full size for 1.5 seconds before shrinking.
                StateController.WaitController.Wait(1.5f, _startEnd);
            }
        }
        if (_endShow)
        {
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - _speed,
                gameObject.transform.localScale.y - _speed, gameObject.transform.localScale.z - _speed);
            // The shrink may stop slightly below zero, and the next growth starts from that scale.
            if (gameObject.transform.localScale.x <= 0)
            {
                _endShow = false;
                EndShow();
            }
        }
    }

    public void StartShow()
    {
        gameObject.SetActive(true);
        StateController.SoundController.PlayAudio(33, (int)EnumAudioMixer.Sounds);
        SpriteAnimationController.StartAnimation(AnimGO,
            StateController.InitilizeController.WinAnim, 0, true);
        _startShow = true;
    }

    private void _startEnd()
    {
        _endShow = true;
    }

    public void EndShow()
    {
        gameObject.SetActive(false);
        SpriteAnimationController.StopAnimation(AnimGO);
        WinAnimController.BSEndAnimShow();
    }
}
