/*
 * Keeps a registry of jump pads grouped by group id and, given the pad a player came from and the
 * pad they are on, picks the neighbouring pad to jump to next. Pads are registered one at a time
 * from scene objects carrying TrampolineData. Each group's list is kept sorted by item id, so list
 * order is travel order. Init empties the registry before a fresh set is registered, and
 * GetNextMoveDestination reads only what was registered through the single shared instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrampolineMgr
{
    private static TrampolineMgr instance = null;

    /// <summary>
    /// Maps a group id to that group's pads, with each list sorted ascending by itemId.
    /// </summary>
    private Dictionary<int, List<TRAMPOLINE_ITEM>> trampolineDict;

    private TrampolineMgr ()
    {
        trampolineDict = new Dictionary<int, List<TRAMPOLINE_ITEM>>();
    }

    /// <summary>
    /// Creates the shared instance on the first call, so every caller then sees the same registry.
    /// </summary>
    public static TrampolineMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new TrampolineMgr();
        }
        return instance;
    }

    /// <summary>
    /// Empties every group; without this, pads registered earlier stay in their groups and mix with
    /// new ones.
    /// </summary>
    public void Init()
    {
        trampolineDict.Clear();
    }

    private Vector3 ModifyDestPos (int direction, Vector3 pos)
    {
        // ↗
        if (direction == (int)Direction.RIGHT_UP)
        {
            return pos + new Vector3(0.5f, 0, -0.5f);
        }
        // ↖
        else if (direction == (int)Direction.LEFT_UP)
        {
            return pos + new Vector3(-0.5f, 0, -0.5f);
        }
        // ↙
        else if (direction == (int)Direction.LEFT_DOWN)
        {
            return pos + new Vector3(-0.5f, 0, 0);
        }
        // ↘
        else if (direction == (int)Direction.RIGHT_DOWN)
        {
            return pos + new Vector3(0.5f, 0, 0.5f);
        }
        else
        {
            return pos;
        }
    }

    /// <summary>
    /// Reads the pad's data from its TrampolineData component and files it under its group; objects
    /// without that component are ignored. pos is the object's world position at the moment of
    /// registration.
    /// </summary>
    public void AddOneTrampoline (GameObject go)
    {
        TrampolineData comp = go.GetComponent<TrampolineData>();
        if (comp == null)
        {
            return;
        }
        TRAMPOLINE_ITEM item = new TRAMPOLINE_ITEM();
        item.itemId = comp.itemId;
        item.pos = go.transform.position;
        item.direction = comp.direction;
        item.originalPos = comp.originalPos;
        if (trampolineDict.ContainsKey(comp.groupId))
        {
            trampolineDict[comp.groupId].Add(item);
            // Re-sorting after each insert keeps index order equal to itemId order, which
            // GetNextMoveDestination relies on to tell forward travel from backward travel.
            trampolineDict[comp.groupId].Sort((p1, p2) =>
            {
                return p1.itemId.CompareTo(p2.itemId);
            });
        }        
        else
        {
            List<TRAMPOLINE_ITEM> items = new List<TRAMPOLINE_ITEM>();
            items.Add(item);
            trampolineDict.Add(comp.groupId, items);
        }
    }

    /// <summary>
    /// Direction of travel comes from list order: if the last pad sits before the current one, the
    /// player keeps moving forward; otherwise they move backward. For ids [2,5,9], last 2 and
    /// current 5 gives 9, and last 9 and current 5 gives 2. Returns false when the group or current
    /// pad is unknown or the end of the line is reached. The destination is the pad's originalPos.
    /// </summary>
    public bool GetNextMoveDestination(int curGroupId, int lastItemId, int curItemId, out Vector3 destPos, out int destItemId)
    {
        destPos = Vector3.zero;
        destItemId = -1;

        if (!trampolineDict.ContainsKey(curGroupId))
        {
            return false;
        }

        int lastIdx = -1;
        int curIdx = -1;

        int i = 0;
        // There is no early exit, so if an itemId appears twice the later index wins.
        foreach (TRAMPOLINE_ITEM p in trampolineDict[curGroupId])
        {
            if (p.itemId == lastItemId)
            {
                lastIdx = i;
            }
            if (p.itemId == curItemId)
            {
                curIdx = i;
            }
            i++;
        }

        if (curIdx == -1)
        {
            return false;
        }

        // With no known previous pad, a pad at the start heads to the second pad, one at the end
        // heads back, and one in the middle heads forward.
        if (lastIdx == -1)
        {
            if (curIdx == 0)
            {
                if (trampolineDict[curGroupId].Count <= 1)
                {
                    return false;
                }
                else
                {
                    destItemId = trampolineDict[curGroupId][curIdx + 1].itemId;
                    destPos = trampolineDict[curGroupId][curIdx + 1].originalPos;
                    return true;
                }
            }
            else if (curIdx == trampolineDict[curGroupId].Count - 1)
            {
                destItemId = trampolineDict[curGroupId][curIdx - 1].itemId;
                destPos = trampolineDict[curGroupId][curIdx - 1].originalPos;
                return true;
            }
            else if  (curIdx+1 < trampolineDict[curGroupId].Count)
            {
                destItemId = trampolineDict[curGroupId][curIdx + 1].itemId;
                destPos = trampolineDict[curGroupId][curIdx + 1].originalPos;
                return true;
            }
            else
            {
                return false;
            }
           
        }

        if (lastIdx < curIdx)
        {
            if (curIdx + 1 < trampolineDict[curGroupId].Count)
            {
                destItemId = trampolineDict[curGroupId][curIdx + 1].itemId;
                destPos = trampolineDict[curGroupId][curIdx + 1].originalPos;
                return true;
            }
            else
            {
                return false;
            }
        }

        if (lastIdx > curIdx)
        {
            if (curIdx > 0)
            {
                destItemId = trampolineDict[curGroupId][curIdx - 1].itemId;
                destPos = trampolineDict[curGroupId][curIdx - 1].originalPos;
                return true;
            }
            else
            {
                return false;
            }
            
        }

        // Reached only when the last and current pads resolve to the same index.
        return false;       
    }


    private class TRAMPOLINE_ITEM
    {
        public int itemId;
        public int direction;
        public Vector3 pos;
        public Vector3 originalPos;
    }
}
