/*
 * Works out how one wall cell on the level grid is built from four quarter pieces.
 * GetWallPositionDelta inspects the cell's straight and diagonal neighbours, using IsWallInCell to
 * tell wall-like cells from open floor and GOT_NUL, and picks for each quarter a CORNER_FLAG plus
 * a position offset. GetPrefabPathForWall and GetPrefabPathForFloor turn a chosen flag into a
 * prefab path from Defines. GetMapCfgString hands back the stored configuration string, which
 * starts empty.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;

public class NormalWall : GameObjBase {

    /// <summary>
    /// Shape chosen for one quarter of a wall cell. NORMAL is the default of a fresh WALL_POS and
    /// has no case in either prefab lookup, so it resolves to the normal prefab; the P_ values map
    /// to their own PREFAB_WALL_P_ and PREFAB_FLOOR_P_ paths.
    /// </summary>
    protected enum CORNER_FLAG
    {
        NORMAL = 0,
        LEFT_TOP = 1,
        RIGHT_TOP = 2,
        RIGHT_BOTTOM = 3,
        LEFT_BOTTOM = 4,
        HORIZONTAL = 5,
        VERTICAL = 6,

        P_LEFT_TOP = 7,
        P_RIGHT_TOP = 8,
        P_RIGHT_BOTTOM = 9,
        P_LEFT_BOTTOM = 10,
    }

    /// <summary>
    /// Result for one quarter: valid says whether any rule matched, cf holds the chosen shape and
    /// deltaPos the offset; when no rule matches, deltaPos also stays at Vector3.zero because only
    /// matching branches assign it.
    /// </summary>
    protected class WALL_POS
    {
        public CORNER_FLAG cf;
        public bool valid;      // 此处一定要保证，如果valid没有被置true，cf 一定是 CORNER_FLAG.NORMAL
        public Vector3 deltaPos;

         //构造函数，new后 valid一定是false
        public WALL_POS() {valid = false;}
    }

    /// <summary>
    /// Being protected, subclasses can assign it; GetMapCfgString returns it unchanged, with no
    /// comma appended.
    /// </summary>
    protected string mapCfgString = "";

    /// <summary>
    /// True when the cell holds any of the listed wall or thorn types, including corner and
    /// double-side thorns, so all of them count as solid wall when neighbours are compared; GOT_NUL
    /// and every type not listed give false. It does no bounds check, so x must lie in [0, width)
    /// and y in [0, height); callers test the indices first.
    /// </summary>
    private bool IsWallInCell(ref Defines.MAP_CFG_ITEM[,] map, int x, int y)
    {
        return map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_NORMAL_WALL ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_TRAP_WALL ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_DOWN_10 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_LEFT_11 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_UP_12 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_RIGHT_13 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_DOWN_19 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_LEFT_20 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_UP_21 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_RIGHT_22 ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_CORNER_LT ||        // 为了处理墙角重叠
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_CORNER_RT ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_CORNER_RB ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_CORNER_LB ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_DOUBLE_SIDE_HORIZONTAL ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_THORN_DOUBLE_SIDE_VERTICAL ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_DYNAMIC_THORN_WALL ||
               map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_FIXED_THORN_WALL;
    }

    /// <summary>
    /// Fills four independent results for cell (x, y), in the order LT, LB, RT, RB. Each quarter
    /// runs its own if/else-if chain where the first matching branch wins, so reordering branches
    /// changes results, and a quarter that matches nothing stays invalid. Below, a neighbour is
    /// called open when it lies inside the map, is not GOT_NUL and is not a wall per IsWallInCell;
    /// y - 1 is the row above and x - 1 the column to the left. Offsets only use x and z, with y
    /// always 0.
    /// </summary>
    protected void GetWallPositionDelta(ref Defines.MAP_CFG_ITEM[,] map, int x, int y, int width, int height,
                                        out WALL_POS posLT, out WALL_POS posRT, out WALL_POS posRB, out WALL_POS posLB)
    {
        // New objects on each call, so every quarter starts invalid with NORMAL and a zero offset
        // before any rule runs.
        posLT = new WALL_POS();
        posRT = new WALL_POS();
        posRB = new WALL_POS();
        posLB = new WALL_POS();

        // posLT
        if (((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false)) && ((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)))
        {
            // Left and top both open: the outer corner shape P_LEFT_TOP with no offset. Example: a
            // wall at (3, 3) with floor at (2, 3) and (3, 2) takes this branch.
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.P_LEFT_TOP;
            posLT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false)) &&
                 ((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)) &&
                 ((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)))
        {
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.P_LEFT_TOP;
            posLT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if ((((y - 1 < 0) || (IsWallInCell(ref map, x, y - 1) == true)) && ((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false))))
        {
            // Top off the map or a wall while the left is open: a vertical edge shifted 0.6 to the
            // left. Example: a wall in row y = 0 with floor to its left gets VERTICAL and (-0.6,
            // 0, 0).
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.VERTICAL;
            posLT.deltaPos = new Vector3(-0.6f, 0.0f, 0.0f);
        }
        else if ((((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) && ((y + 1 >= height) || (map[x, y + 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL))))
        {
            // An open top only reaches here when the left is not open, because the first branch
            // would have matched. This branch and the next two together cover every state of the
            // cell below (off the map, GOT_NUL, open, wall), so an open top with a closed left
            // always ends as HORIZONTAL with no offset.
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.HORIZONTAL;
            posLT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.HORIZONTAL;
            posLT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == false) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL)) &&
                 ((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)))
        {
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.HORIZONTAL;
            posLT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((x - 1 >= 0) && (y - 1 >= 0) && (map[x - 1, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y - 1) == false)) &&
                 ((IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((y + 1 < height) && (map[x - 1, y + 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL)) &&
                 ((IsWallInCell(ref map, x, y - 1) == true)))
        {
            // This branch and the next both give the inner-corner shape RIGHT_BOTTOM at (-0.6, 0,
            // 0.6) when the cells above and to the left are walls but the diagonal above-left is
            // open; the next one drops the requirement that the cell below-left is GOT_NUL.
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.RIGHT_BOTTOM;
            posLT.deltaPos = new Vector3(-0.6f, 0.0f, 0.6f);
        }
        else if (((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == true)) &&
                 ((x - 1 >= 0) && (IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((x - 1 >= 0) && (y - 1 >= 0) && (map[x - 1, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y - 1) == false)))
        {
            posLT.valid = true;
            posLT.cf = CORNER_FLAG.RIGHT_BOTTOM;
            posLT.deltaPos = new Vector3(-0.6f, 0.0f, 0.6f);
        }
    
        // posLB
        if (((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false)) &&
             ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            // Left and bottom both open: outer corner P_LEFT_BOTTOM with no offset.
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.P_LEFT_BOTTOM;
            posLB.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false)))
        {
            // An open left that failed the corner test lands here, shifted (-0.6, 0, -0.5).
            // Example: floor at (x - 1, y) with a wall at (x, y + 1).
            posLB.valid = true; 
            posLB.cf = CORNER_FLAG.VERTICAL;
            posLB.deltaPos = new Vector3(-0.6f, 0.0f, -0.5f);
        }
        else if (((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)) &&
                 ((x - 1 >= 0) && (map[x - 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y) == false)))
        {
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.LEFT_BOTTOM;
            posLB.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if ((((y - 1 < 0) || (map[x, y - 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL)) && ((y + 1 >= height) || ((map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))))
        {
            // Left is not open from here on. Top off the map or GOT_NUL, with the bottom off the
            // map or open: a horizontal edge pushed 0.6 along negative z.
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.HORIZONTAL;
            posLB.deltaPos = new Vector3(0.0f, 0.0f, -0.6f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            // Bottom open under an open top, or under a wall in the next branch, also gives
            // HORIZONTAL at (0, 0, -0.6); with the previous branch, every open bottom reaching
            // this point is handled.
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.HORIZONTAL;
            posLB.deltaPos = new Vector3(0.0f, 0.0f, -0.6f);
        }
        else if (((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == true)) &&
                 ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.HORIZONTAL;
            posLB.deltaPos = new Vector3(0.0f, 0.0f, -0.6f);
        }
        else if (((x - 1 >= 0) && (IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)) &&
                 ((x - 1 >= 0 && y + 1 < height) && (map[x - 1, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y + 1) == false)))
        {
            // Inner corner RIGHT_TOP at (-0.6, 0, -0.6): left and below are walls and the diagonal
            // below-left is open; the following branch accepts a wall above in place of the wall
            // below.
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.RIGHT_TOP;
            posLB.deltaPos = new Vector3(-0.6f, 0.0f, -0.6f);
        }
        else if (((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == true)) &&
                 ((x - 1 >= 0) && (IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((x - 1 >= 0 && y + 1 < height) && (map[x - 1, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y + 1) == false)))
        {
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.RIGHT_TOP;
            posLB.deltaPos = new Vector3(-0.6f, 0.0f, -0.6f);
        }
        else if (((x - 1 >= 0) && (IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)) && 
                 ((x - 1 >= 0 && y + 1 < height) && (map[x - 1, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x - 1, y + 1) == false)))
        {
            posLB.valid = true;
            posLB.cf = CORNER_FLAG.RIGHT_TOP;
            posLB.deltaPos = new Vector3(-0.6f, 0.0f, -0.6f);
        }

        // posRT
				if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
             ((x + 1 < width) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y) == false)))
        {
            // Top and right both open: outer corner P_RIGHT_TOP with no offset.
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.P_RIGHT_TOP;
            posRT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((x + 1 < width) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y) == false)) &&
                 ((x - 1 >= 0) && (IsWallInCell(ref map, x - 1, y) == true)) &&
                 ((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)))
        {
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.P_RIGHT_TOP;
            posRT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((x + 1 < width && y - 1 >= 0) && (map[x + 1, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y - 1) == false)) &&
                 ((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)) &&
                 ((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == true)))
        {
            // Inner corner: top and right are walls and the diagonal above-right is open, giving
            // LEFT_BOTTOM at (0.6, 0, 0.6).
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.LEFT_BOTTOM;
            posRT.deltaPos = new Vector3(0.6f, 0.0f, 0.6f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((x + 1 < width) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y) == false)))
        {
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.RIGHT_TOP;
            posRT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((y + 1 < height) && (map[x, y + 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL)))
        {
            // Top open with the cell below GOT_NUL, or open in the next branch: horizontal edge
            // moved +0.5 on x. An open top with a right that is GOT_NUL or off the map and a wall
            // or map edge below matches no branch in this chain, so that quarter stays invalid.
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.HORIZONTAL;
            posRT.deltaPos = new Vector3(0.5f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.HORIZONTAL;
            posRT.deltaPos = new Vector3(0.5f, 0.0f, 0.0f);
        }
        else if (((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)) &&
                 ((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == false)) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL))
        {
            // Right is a wall and top open: still HORIZONTAL at (0.5, 0, 0).
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.HORIZONTAL;
            posRT.deltaPos = new Vector3(0.5f, 0.0f, 0.0f);
        }
        else if (((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == false)) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL))
        {
            // Right open with top not open: vertical edge with no offset, whereas the left-top
            // quarter's vertical edge shifts by -0.6.
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.VERTICAL;
            posRT.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (((y - 1 >= 0) && (IsWallInCell(ref map, x, y - 1) == true)) &&
                 ((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)) &&
                 ((x - 1 < 0) || (map[x - 1, y].type == Defines.GAME_OBJ_TYPE.GOT_NUL)) &&
                 ((y + 1 >= height) || (map[x, y + 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL)))
        {
            // Top and right are walls with GOT_NUL or the map edge both to the left and below:
            // also the LEFT_BOTTOM corner at (0.6, 0, 0.6).
            posRT.valid = true;
            posRT.cf = CORNER_FLAG.LEFT_BOTTOM;
            posRT.deltaPos = new Vector3(0.6f, 0.0f, 0.6f);
        }

        // posRB
				if (((x + 1 < width) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y) == false)) &&
            ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            // Right and bottom both open: outer corner P_RIGHT_BOTTOM with no offset.
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.P_RIGHT_BOTTOM;
            posRB.deltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if ((((y - 1 < 0) || (map[x, y - 1].type == Defines.GAME_OBJ_TYPE.GOT_NUL)) && ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false))))
        {
            // Right and bottom are not both open from here. Bottom open under a GOT_NUL or off-map
            // top, or under an open top in the next branch: horizontal edge at (0.5, 0, -0.6).
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.HORIZONTAL;
            posRB.deltaPos = new Vector3(0.5f, 0.0f, -0.6f);
        }
        else if (((y - 1 >= 0 && y + 1 < height) && (map[x, y - 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y - 1) == false)) &&
                 ((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)))
        {
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.HORIZONTAL;
            posRB.deltaPos = new Vector3(0.5f, 0.0f, -0.6f);
        }
        else if (((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == false)) && (map[x + 1, y].type != Defines.GAME_OBJ_TYPE.GOT_NUL))
        {
            // Right open: vertical edge shifted 0.5 along negative z. Example: floor at (x + 1, y)
            // and a wall at (x, y + 1) gives VERTICAL with (0, 0, -0.5).
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.VERTICAL;
            posRB.deltaPos = new Vector3(0.0f, 0.0f, -0.5f);
        }
        else if (((y + 1 < height) && (IsWallInCell(ref map, x, y + 1) == true)) &&
                 ((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)) &&
                 ((x + 1 < width && y + 1 < height) && (map[x + 1, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x + 1, y + 1) == false)))
        {
            // Inner corner LEFT_TOP at (0.6, 0, -0.6) when below and right are walls and the
            // diagonal below-right is open.
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.LEFT_TOP;
            posRB.deltaPos = new Vector3(0.6f, 0.0f, -0.6f);
        }
        else if (((y + 1 < height) && (map[x, y + 1].type != Defines.GAME_OBJ_TYPE.GOT_NUL) && (IsWallInCell(ref map, x, y + 1) == false)) &&
                 ((x + 1 < width) && (IsWallInCell(ref map, x + 1, y) == true)))
        {
            // Only reached with an open bottom when the top is a wall, since earlier branches took
            // GOT_NUL, off-map and open tops; with a wall on the right too, this gives HORIZONTAL
            // at (0.5, 0, -0.6).
            posRB.valid = true;
            posRB.cf = CORNER_FLAG.HORIZONTAL;
            posRB.deltaPos = new Vector3(0.5f, 0.0f, -0.6f);
        }
    }

    /// <summary>
    /// Maps a quarter's flag to a wall prefab path; NORMAL, or any value without a case, keeps the
    /// normal wall path.
    /// </summary>
    private string GetPrefabPathForWall(CORNER_FLAG cf)
    {
        string prefabPath = Defines.PREFAB_WALL_N_NORMAL_PATH;

        switch(cf)
        {
            case CORNER_FLAG.LEFT_BOTTOM:
                prefabPath = Defines.PREFAB_WALL_N_LB_PATH;
                break;
            case CORNER_FLAG.LEFT_TOP:
                prefabPath = Defines.PREFAB_WALL_N_LT_PATH;
                break;
            case CORNER_FLAG.RIGHT_BOTTOM:
                prefabPath = Defines.PREFAB_WALL_N_RB_PATH;
                break;
            case CORNER_FLAG.RIGHT_TOP:
                prefabPath = Defines.PREFAB_WALL_N_RT_PATH;
                break;
            case CORNER_FLAG.HORIZONTAL:
                prefabPath = Defines.PREFAB_WALL_N_HOR_PATH;
                break;
            case CORNER_FLAG.VERTICAL:
                prefabPath = Defines.PREFAB_WALL_N_VER_PATH;
                break;
            case CORNER_FLAG.P_LEFT_BOTTOM:
                prefabPath = Defines.PREFAB_WALL_P_LB_PATH;
                break;
            case CORNER_FLAG.P_LEFT_TOP:
                prefabPath = Defines.PREFAB_WALL_P_LT_PATH;
                break;
            case CORNER_FLAG.P_RIGHT_BOTTOM:
                prefabPath = Defines.PREFAB_WALL_P_RB_PATH;
                break;
            case CORNER_FLAG.P_RIGHT_TOP:
                prefabPath = Defines.PREFAB_WALL_P_RT_PATH;
                break;
        }

        return prefabPath;
    }

    /// <summary>
    /// Same mapping for floor prefabs, except HORIZONTAL and VERTICAL have no floor case and, like
    /// NORMAL, get the normal floor path.
    /// </summary>
    private string GetPrefabPathForFloor(CORNER_FLAG cf)
    {
        string prefabPath = Defines.PREFAB_FLOOR_NORMAL_PATH;

        switch (cf)
        {
            case CORNER_FLAG.LEFT_BOTTOM:
                prefabPath = Defines.PREFAB_FLOOR_LB_PATH;
                break;
            case CORNER_FLAG.LEFT_TOP:
                prefabPath = Defines.PREFAB_FLOOR_LT_PATH;
                break;
            case CORNER_FLAG.RIGHT_BOTTOM:
                prefabPath = Defines.PREFAB_FLOOR_RB_PATH;
                break;
            case CORNER_FLAG.RIGHT_TOP:
                prefabPath = Defines.PREFAB_FLOOR_RT_PATH;
                break;
            case CORNER_FLAG.P_LEFT_BOTTOM:
                prefabPath = Defines.PREFAB_FLOOR_P_LB_PATH;
                break;
            case CORNER_FLAG.P_LEFT_TOP:
                prefabPath = Defines.PREFAB_FLOOR_P_LT_PATH;
                break;
            case CORNER_FLAG.P_RIGHT_BOTTOM:
                prefabPath = Defines.PREFAB_FLOOR_P_RB_PATH;
                break;
            case CORNER_FLAG.P_RIGHT_TOP:
                prefabPath = Defines.PREFAB_FLOOR_P_RT_PATH;
                break;
        }

        return prefabPath;
    }

    protected GameObject FillOneQuarterWallItem(ref Vector3 pos, ref WALL_POS wp, ref GameObject wallContainer, ref GameObject floorContainer)
    {
        return null;
    }
    private GameObject CreateDragonWallFlashFX(GameObject goLT, GameObject goRT, GameObject goRB, GameObject goLB, int dragonMoveDir, int wallDragonFlashFxId)
    {
        return null;
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y)
    {
        return null;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam)
    {
        return true;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw)
    {
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer)
    {
        return true;
    }

    public override UnityEngine.Object LoadFromBinFile(ref BinaryReader br)
    {
        return null;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, UnityEngine.Object data)
    {
        return true;
    }

    public override string GetMapCfgString()
    {
        return mapCfgString;
    }
}
