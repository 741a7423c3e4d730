/*
 * Each physics step, queued game objects move toward their targets and can grow to full scale. On
 * arrival, an object either turns toward a second point or leaves the queue and runs its
 * completion effects. Awake publishes the component through StateController.MoveController so
 * other code can add MoveModel entries, each carrying its own target, speed and flags.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;

public class MoveObjects : MonoBehaviour
{
    public List<MoveModel> ObjToMove = new List<MoveModel>();

    private void Awake()
    {
        StateController.MoveController = this;
    }

    private void Start ()
    {

    }

    public void CreateChipAndGO()
    {
      
    }

    private void FixedUpdate()
    {
        if (ObjToMove.Count != 0)
        {
            for (int i = 0; i < ObjToMove.Count; i++)
            {
                // Speed is a distance per FixedUpdate call, not per second, because no time delta
                // scales it.
                ObjToMove[i].Obj.transform.position = Vector3.MoveTowards(ObjToMove[i].Obj.transform.position, ObjToMove[i].PosToMov,
                                                                           ObjToMove[i].Speed);


                if (ObjToMove[i].Resize)
                {

                    if (ObjToMove[i].Obj.transform.localScale.x < 1)
                    {
                        // Each axis grows by 0.05 per step, for example 0.9 becomes 0.95 and then
                        // 1.0. Only the x axis is tested, and any overshoot is clamped back to 1.
                        ObjToMove[i].Obj.transform.localScale = new Vector3(ObjToMove[i].Obj.transform.localScale.x + 0.05f,
                                                                           ObjToMove[i].Obj.transform.localScale.y + 0.05f,
                                                                           ObjToMove[i].Obj.transform.localScale.z + 0.05f);

                        if (ObjToMove[i].Obj.transform.localScale.x > 1)
                        {
                            ObjToMove[i].Obj.transform.localScale = new Vector3(1, 1, 1);
                        }
                    }
                }

            }

            // The loop runs backward so that RemoveAt does not shift entries that are still
            // unvisited.
            for (int i = ObjToMove.Count - 1; i >= 0; i--)
            {
                // An entry counts as arrived once it is within 0.01 units of its current target.
                if (Vector3.Distance(ObjToMove[i].Obj.transform.position, ObjToMove[i].PosToMov) < 0.01f)
                {

                    if (ObjToMove[i].DoubleVector)
                    {
                        // A two-leg move switches to the second point and clears the flag, so the
                        // entry stays queued for one more leg.
                        ObjToMove[i].PosToMov = ObjToMove[i].SecondCood;
                        ObjToMove[i].DoubleVector = false;
                    }
                    else
                    {
                        var model = ObjToMove[i];
                        // The entry is removed before its effects run, so an Action that queues a
                        // new move adds it past the indices still to be visited.
                        ObjToMove.RemoveAt(i);
                        if (model.SetUnActive)
                        {
                            model.Obj.SetActive(false);
                        }
                        if (model.StartShowBonus)
                        {
                            StateController.WinAnimController.StartShowBonusFree();
                        }
                        if (model.DelAfter)
                        {
                            Destroy(model.Obj);
                        }
                        if (model.Crystals)
                        {
                            StateController.WinAnimController.ChangeBSProcent();
                        }
                        if (model.PlayAction)
                        {
                            model.Action.Invoke();
                        }
                    }
                }
            }
        }
    }
}

public class MoveModel
{
    public GameObject Obj;
    public float Speed;
    public Vector3 PosToMov;
    public bool DelAfter;
    public bool StartShowBonus;
    public bool Resize;
    public bool SetUnActive;
    public bool DoubleVector;
    public bool Crystals;
    public Vector3 SecondCood;
    public bool PlayAction;
    public System.Action Action;
}
