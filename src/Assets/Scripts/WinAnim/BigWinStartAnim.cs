/*
 * Scales a big-win splash from zero up to full size, holds it, then shrinks it away while its
 * sprite animation plays. Start hands this component to WinAnimController and hides it, and
 * StartShow shows it and starts the growth. FixedUpdate grows the scale until x reaches 1 and asks
 * WaitController to raise the shrink flag after 1.5 s. It then shrinks the scale to 0, hides the
 * object and stops the animation.
 */
using UnityEngine;
using Assets.Scripts;

/// <summary>
/// Big win splash: grows in, waits and shrinks out; ShowWinAnimController goes on by itself meanwhile
/// </summary>
public class BigWinStartAnim : MonoBehaviour
{
    public GameObject AnimGO;

    /// <summary>
    /// Added to each axis once per fixed step, so growing or shrinking takes about 40 steps (1 /
    /// 0.025).
    /// </summary>
    private float _speed = 0.025f;
    private bool _endShow;

    private bool _startShow;

    private void Start()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        StateController.WinAnimController.BigWinAnimation = this;
        gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (_startShow)
        {
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + _speed,
                gameObject.transform.localScale.y + _speed, gameObject.transform.localScale.z + _speed);
            if (gameObject.transform.localScale.x >= 1)
            {
                _startShow = false;
                StateController.WaitController.Wait(1.5f, _startEnd);
            }
        }
        if (_endShow)
        {
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - _speed,
                gameObject.transform.localScale.y - _speed, gameObject.transform.localScale.z - _speed);
            if (gameObject.transform.localScale.x <= 0)
            {
                _endShow = false;
                // A hidden object gets no FixedUpdate calls until StartShow makes it active again.
                gameObject.SetActive(false);
                StateController.SpriteAnimationController.StopAnimation(AnimGO);
            }
        }
    }

    public void StartShow()
    {
        gameObject.SetActive(true);
        StateController.SpriteAnimationController.StartAnimation(AnimGO, StateController.InitilizeController.WinAnim, 0, true, false);
        _startShow = true;
    }

    private void _startEnd()
    {
        _endShow = true;
    }
}
