/*
 * Elevator map item. PostCreateInstanceInGame lengthens an elevator whose length exceeds one by
 * adding copies of its prefab as children and stretching the root's box collider over them.
 * Export, binary loading and SetDataToGameObjectComponent move ElevatorData between files and the
 * component on the object. Private helpers parse a semicolon separated parameter string and find
 * the walkable run around a map cell.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class Elevator : GameObjBase
{
    /// <summary>
    /// Fields follow index 0: direction, length, speed, stay time, defaulting to 0, 1, 15 and 2.
    /// "e;0;3" gives length 3, speed 15 and stay 2. A non numeric length becomes 0, while bad speed
    /// or stay text makes float.Parse throw.
    /// </summary>
    private ElevatorData SetParamString(string param)
    {
        ElevatorData returnData = new ElevatorData();

        string[] items = param.Split(';');
        if (items.Length < 1)
        {
            return returnData;
        }
        returnData.movingDirection = 0;
        if (items.Length >= 2)
        {
            int _movingDirection = 0;
            int.TryParse(items[1], out _movingDirection);
            returnData.movingDirection = _movingDirection;
        }
        returnData.length = 1;
        if (items.Length >= 3)
        {
            int _length = 0;
            int.TryParse(items[2], out _length);
            returnData.length = _length;
        }
        returnData.movingSpeed = 15f;
        if (items.Length >= 4)
        {
            returnData.movingSpeed = float.Parse(items[3]);
        }
        returnData.stayTime = 2f;
        if (items.Length >= 5)
        {
            returnData.stayTime = float.Parse(items[4]);
        }
        return returnData;
    }

    /// <summary>
    /// Five cell types count as walkable, elevator cells among them, so a scan continues across
    /// them.
    /// </summary>
    private bool IsWalkableType(ref Defines.MAP_CFG_ITEM[,] map, int x, int y)
    {
        return map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_NORMAL_FLOOR ||
                            map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_COIN_POINT ||
                            map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_ROAD_DOT ||
                            map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_TELEPORT ||
                            map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_ELEVATOR;
    }

    /// <summary>
    /// Walks from (x, y) along the direction until it leaves the grid or hits a non walkable cell,
    /// then offsets pos to the run's ends. On X with cells 2 to 6 walkable and x = 4, minX stops at
    /// 1 and maxX at 7, so start is pos.x - 2 and end is pos.x + 2.
    /// </summary>
    private void FindOutStartAndEndMovingPos(ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y, int direction,
    out Vector3 startMovingPos, out Vector3 endMovingPos, Vector3 pos)
    {
        startMovingPos = pos;
        endMovingPos = pos;
        if (direction == (int)Defines.DIRECTION.X)
        {
            int minX = x - 1;
            while (minX >= 0 && IsWalkableType(ref map, minX, y))
            {
                --minX;
            }
            int maxX = x + 1;
            while (maxX < width && IsWalkableType(ref map, maxX, y))
            {
                ++maxX;
            }
            startMovingPos.x = startMovingPos.x + (minX - x + 1);
            endMovingPos.x = endMovingPos.x + (maxX - x - 1);
        }
        else
        {
            int minY = y - 1;
            while (minY >= 0 && IsWalkableType(ref map, x, minY))
            {
                --minY;
            }
            int maxY = y + 1;
            while (maxY < height && IsWalkableType(ref map, x, maxY))
            {
                ++maxY;
            }
            // Here the signs flip: the same run along y gives start pos.z + 2 and end pos.z - 2,
            // so higher grid y maps to lower world z.
            startMovingPos.z = startMovingPos.z + (y - minY - 1);
            endMovingPos.z = endMovingPos.z + (y - maxY + 1);
        }
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y)
    {
        return null;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam)
    {
        ElevatorData elevatorData = go.GetComponent<ElevatorData>();
        if (!elevatorData)
        {
            return false;
        }
        if (elevatorData.length > 1)
        {
            string prefabPath = Defines.PREFAB_ROOT_PATH + "enemies/Elevator";
            for (int i = 0; i < elevatorData.length - 1; ++i)
            {
                GameObject elevatorObj = CommonHelper.CreatePrefabAtPathInGame(prefabPath);
                // Copies lose ElevatorControl and ElevatorData, so they hold no settings or
                // controller of their own and follow the root as children.
                Object.Destroy(elevatorObj.GetComponent<ElevatorControl>());
                Object.Destroy(elevatorObj.GetComponent<ElevatorData>());

                elevatorObj.transform.SetParent(go.transform);
                Vector3 localPos = Vector3.zero;
                // Copy i sits i + 1 units from the root along the moving axis, so length 3 puts
                // copies at offsets 1 and 2.
                if (elevatorData.movingDirection == (int)Defines.DIRECTION.X)
                {
                    localPos = new Vector3(i + 1, 0, 0);
                }
                else
                {
                    localPos = new Vector3(0, 0, i + 1);
                }
                elevatorObj.transform.localPosition = localPos;
            }
            if (elevatorData.movingDirection == (int)Defines.DIRECTION.X)
            {
                // The centre moves to the middle of the row and the size scales by length: for
                // length 3 the centre goes to 1 and a unit size becomes 3, covering all three
                // segments.
                go.GetComponent<BoxCollider>().center = new Vector3(0.5f *(elevatorData.length - 1), go.GetComponent<BoxCollider>().center.y, go.GetComponent<BoxCollider>().center.z);
                go.GetComponent<BoxCollider>().size = new Vector3(go.GetComponent<BoxCollider>().size.x * elevatorData.length, go.GetComponent<BoxCollider>().size.y, go.GetComponent<BoxCollider>().size.z);
            }
            else
            {
                go.GetComponent<BoxCollider>().center = new Vector3(go.GetComponent<BoxCollider>().center.x, go.GetComponent<BoxCollider>().center.y, 0.5f *(elevatorData.length - 1));
                go.GetComponent<BoxCollider>().size = new Vector3(go.GetComponent<BoxCollider>().size.x, go.GetComponent<BoxCollider>().size.y, go.GetComponent<BoxCollider>().size.z * elevatorData.length);
            }
        }
        return true;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw)
    {
        ElevatorData data = go.GetComponent<ElevatorData>();
        if (!data)
        {
            return false;
        }
        data.SaveToBinFile(ref bw);
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer)
    {
        ElevatorData data = go.GetComponent<ElevatorData>();
        if (!data)
        {
            return false;
        }
        data.SaveToJsonFile(ref writer);
        return true;
    }

    public override Object LoadFromBinFile(ref BinaryReader br)
    {
        ElevatorData data;
        data = new ElevatorData();
        data.LoadFromBinFile(ref br);
        return data;
    }

    /// <summary>
    /// Copies every loaded field, start and end positions included, onto the existing ElevatorData;
    /// returns false if there is none.
    /// </summary>
    public override bool SetDataToGameObjectComponent(ref GameObject go, Object data)
    {
        ElevatorData c = go.transform.GetComponent<ElevatorData>();
        if (!c)
        {
            return false;
        }
        c.movingDirection = (data as ElevatorData).movingDirection;
        c.length = (data as ElevatorData).length;
        c.movingSpeed = (data as ElevatorData).movingSpeed;
        c.stayTime = (data as ElevatorData).stayTime;
        c.movingStartPos = (data as ElevatorData).movingStartPos;
        c.movingEndPos = (data as ElevatorData).movingEndPos;
        return true;
    }

    public override string GetMapCfgString()
    {
        return "2,";
    }
}
