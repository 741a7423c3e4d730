/*
 * Runs frame-by-frame sprite animations on UI Images, stepped from FixedUpdate. Each animation is
 * one slot spread across parallel lists that share an index, so StartAnimation and StopAnimation
 * add and remove entries in all of them together. Plain animations swap frames after a count of
 * fixed steps, while fade animations cross-fade over seconds. When a non-looping animation ends,
 * StopAnimation runs an action code that calls back into the win, bonus and drum controllers.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// Parallel lists: entry i of each list belongs to the same animation.
    /// </summary>
    private List<int> _delayList = new List<int>(); 
    private List<int> _playing = new List<int>();
    private List<List<Sprite>> _animationList = new List<List<Sprite>>();
    public List<GameObject> _animationTarget = new List<GameObject>(); 
    /// <summary>
    /// For plain animations this is a fixed-step counter. For fade animations it is a phase marker
    /// holding 0 or a signed Time.time.
    /// </summary>
    private List<float> _delaytemp = new List<float>();
    private List<UnityEngine.UI.Image> _animationComponentTarget = new List<UnityEngine.UI.Image>(); 
    private List<bool> _loop = new List<bool>(); 
    private List<bool> _specialAnim = new List<bool>(); 
    private List<int> _actions = new List<int>(); 
    void Awake()
    {
        StateController.SpriteAnimationController = this;
    }

    void Start()
    { 
    }

    private void FixedUpdate()
    {
       PlayAnimation();
    }

    void PlayAnimation()
    {
        try
        {
            for (int i = 0; i < _animationComponentTarget.Count; i++)
            {
                // Fade mode uses _delaytemp as a phase. At 0 it starts a fade out over delay/2
                // seconds. A positive time waits for that fade, then swaps the sprite and fades
                // in. A negative time waits for the fade in, then advances the frame. E.g. delay 4
                // gives 2 s out and 2 s in per frame.
                if (_specialAnim[i])
                {
                    if (_delaytemp[i] == 0)
                    {
                        _animationComponentTarget[i].CrossFadeAlpha(0, _delayList[i] / 2f, false);
                        _delaytemp[i] = Time.time;
                    }
                    else if (_delaytemp[i] > 0)
                    {
                        if (_delaytemp[i] + _delayList[i] / 2f < Time.time)
                        {
                            _animationComponentTarget[i].sprite = _animationList[i][_playing[i]];
                            _animationComponentTarget[i].CrossFadeAlpha(1, _delayList[i] / 2f, false);
                            // Stored negated so the next step knows the fade-in phase has begun.
                            _delaytemp[i] = Time.time * -1;
                        }
                    }
                    else
                    {
                        if ((_delaytemp[i] - _delayList[i] / 2f) * -1 <= Time.time)
                        {
                            _delaytemp[i] = 0;
                            if (_playing[i] + 1 != _animationList[i].Count)
                            {
                                _playing[i] += 1;
                            }
                            else
                            {
                                if (_loop[i]) _playing[i] = 0;
                                else
                                {
                                    StopAnimation(_animationTarget[i]);
                                }
                            }
                        }
                    }

                }
                else
                {
                    // The counter rises by one per fixed step, and the frame changes once it
                    // reaches the delay. With delay 4, counts 0 to 3 increment and the fifth step
                    // (4 >= 4) shows the frame.
                    if (_delaytemp[i] >= _delayList[i])
                    {
                        _delaytemp[i] = 0;
                        _animationComponentTarget[i].sprite = _animationList[i][_playing[i]];
                        if (_playing[i] + 1 != _animationList[i].Count)
                        {
                            _playing[i] += 1;
                        }
                        else
                        {
                            // Looping wraps to frame 0. Otherwise the animation is removed and its
                            // end action fires.
                            if (_loop[i]) _playing[i] = 0;
                            else
                            {
                                StopAnimation(_animationTarget[i]);
                            }
                        }
                    }
                    else
                    {
                        _delaytemp[i] ++;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // An exception in any animation is printed, and the remaining animations in this step
            // are skipped.
            print("Error anim " + e);
        }
    }


    /// <summary>
    /// Clones target beside it under the same parent and adds a UI Outline. The clone shows the
    /// given sprite and tint, and the caller owns the returned object.
    /// </summary>
    public GameObject AddOutline(GameObject target, Color clr, Sprite OutLine)
    {
        var outline = Instantiate(target, target.transform.position, Quaternion.identity);
        outline.transform.parent = target.transform.parent;
        outline.transform.localScale = new Vector3(1, 1, 1);
        outline.AddComponent<Outline>();
        var image = outline.GetComponent<Image>();
        image.sprite = OutLine;
        image.color = clr;
        return outline;
    }

    public void StartAnimation(GameObject animTarget, List<Sprite> animList, int delay, bool loop = false, bool niceAnim = false, int action = -1)
    {
        // Only one animation runs per target: an existing one is stopped first, which also runs
        // its end action.
        if (_animationTarget.Contains(animTarget))
        {
            StopAnimation(animTarget);
        }
        _actions.Add(action);
        _animationComponentTarget.Add(animTarget.GetComponent<Image>());
        _loop.Add(loop);
        _specialAnim.Add(niceAnim);
        _animationTarget.Add(animTarget);
        _animationList.Add(animList);
        _delayList.Add(delay);
        // Counters start at 0, so a fade animation begins with a fade out, and a plain one shows
        // frame 0 once the counter reaches delay.
        _delaytemp.Add(0);
        _playing.Add(0);
    }

    public void StopAnimation(GameObject animTarget)
    {
        for (int i = 0; i < _animationTarget.Count; i++)
        {
            if (_animationTarget[i] == animTarget)
            {
                // Looping animations are reset to their first frame, while non-looping ones keep
                // the last frame shown.
                if(_loop[i])_animationComponentTarget[i].sprite = _animationList[i][0];
                _loop.RemoveAt(i);
                _specialAnim.RemoveAt(i);
                _animationComponentTarget.RemoveAt(i);
                var GO = _animationTarget[i];
                _animationTarget.RemoveAt(i);
                _animationList.RemoveAt(i);
                _delayList.RemoveAt(i);
                _delaytemp.RemoveAt(i);
                _playing.RemoveAt(i);
                // Ending an animation on an object whose name contains "Line" during ShowWinAnim
                // moves on to the next line animation.
                if (GO.name.Contains("Line") && StateController.CurrentState == StateController.EnumStateType.ShowWinAnim)
                {
                    StateController.WinAnimController.ShowLineAnim();
                }
                // End actions: 0 closes the walls, 1 hides the object and opens one more drum
                // wall, 2 only hides it, 3 starts the bonus, and 4 passes it to
                // BonusController.PlayRuchagAnim. -1 means no action.
                if (_actions[i] != -1)
                {
                    switch (_actions[i])
                    {
                        case 0:
                            StateController.WinAnimController.CloseWalls();
                            break;

                        case 1:
                            GO.SetActive(false);
                            StateController.MoveDrumsState.OpenOneMoreWall();
                            break;

                        case 2:
                            GO.SetActive(false);
                            break;

                        case 3:
                            StateController.WinAnimController.StartBonus();
                            break;

                        case 4:
                            StateController.WinAnimController.BonusController.PlayRuchagAnim(GO);
                            break;
                    }
                }
                // _actions is removed last because the switch above still reads it at index i.
                _actions.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Toggles looping for the target, e.g. so a looping animation stops at the end of its current
    /// cycle.
    /// </summary>
    public void ChangeLoop(GameObject animTarget)
    {
        for (int i = 0; i < _animationTarget.Count; i++)
        {
            if (_animationTarget[i] == animTarget)
            {
                _loop[i] = !_loop[i]; 
            }
        }
    }
}
