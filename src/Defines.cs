/*
 * Holds the game's shared constants as public static fields: a movement speed, the tag strings
 * objects are compared against, asset paths for prefabs, materials and editor scenes, a float
 * tolerance, and the level-configuration record with its object-type enum. Composite paths are
 * built by joining a base folder and a file name when the class's static fields are first set up,
 * so they keep whatever the base held at that moment. None of the fields is const or readonly, so
 * any code can reassign them at runtime, and later readers see the new value.
 */
using UnityEngine;

/// <summary>
/// An ordinary class holding only static members and two nested types, so callers write
/// Defines.NAME and never need an instance.
/// </summary>
public class Defines
{
    /// <summary>
    /// Writable at runtime like every field here; a reassignment affects later reads but not values
    /// already copied out of it.
    /// </summary>
    public static float MOVE_SPEED = 8000f;

    //tags
    public static string TAG_WALL = "Wall";
    /// <summary>
    /// Tags are matched exactly and case-sensitively, so each string must be spelled as the tag is
    /// named in the project; TAG_CANNON, for instance, holds CannonTower rather than a name taken
    /// from the field.
    /// </summary>
    public static string TAG_FLOOR = "Floor";
    public static string TAG_TRAP = "Trap";
    public static string TAG_COIN = "Coin";
    public static string TAG_PLAYER = "Player";
    public static string TAG_ENDPOINT = "EndPoint";
    public static string TAG_BACKGROUND = "Background";
    public static string TAG_CHECKPOINT = "CheckPoint";
    public static string TAG_ENEMY = "Enemy";
    public static string TAG_THORN = "Thorn";
    public static string TAG_UMBRELLA_WALL = "UmbrellaWall";
    public static string TAG_EXPLOSION_BLOCK = "ExplosionBlock";
    public static string TAG_MAIN_CAMERA = "MainCamera";
    public static string TAG_ROAD_DOT = "RoadDot";
    public static string TAG_TELEPORT = "Teleport";
    public static string TAG_DYNAMIC_THORN_WALL = "DynamicThornWall";
    public static string TAG_MULTI_FUNCTION_PLATFORM = "MultiFunctionPlatform";
    public static string TAG_SIMPLE_PLATFORM = "SimplePlatform";
    public static string TAG_ELEVATOR = "Elevator";
    public static string TAG_THORN_BALL = "ThornBall";
    public static string TAG_CANNON = "CannonTower";
    public static string TAG_FOLLOWING_DOG = "FollowingDog";
    public static string TAG_FIXED_THORN_WALL = "FixedThornWall";
    public static string TAG_FLOOR_THORN = "FloorThorn";
    public static string TAG_DRAGON_HOUSE = "DragonHouse";
    public static string TAG_MAGIC_BOX = "MagicBox";
    public static string TAG_KEY_BOX = "KeyBox";
    public static string TAG_FOLLOWING_DOG_HOUSE = "FollowingDogHouse";
    public static string TAG_CROWN = "Crown";
    public static string TAG_BIG_COIN = "BigCoin";
    public static string TAG_TRAMPOLINE = "Trampoline";

    //special fx tags
    public static string TAG_FX_MOVING = "MovingFX"; //paired with player moving status
    /// <summary>
    /// Effect tag values differ from their field names, for example TAG_FX_TOUCH_TRAP holds DeadFX,
    /// so search by the string value when tracing where an effect gets its tag.
    /// </summary>
    public static string TAG_FX_TOUCH_WALL = "TouchFX";
    public static string TAG_FX_TOUCH_TRAP = "DeadFX";
    public static string TAG_FX_COMPLETED_LEVEL = "CompletedFX";
    public static string TAG_FX_COMPLETED_LEVEL2 = "CompletedFX2";
    public static string TAG_FX_INVINCIBLE = "InvincibleFX";

    /// <summary>
    /// 场景中prefab的完整目录，使用Resources.Load来获取prefab
    /// </summary>
    public static string PREFAB_ROOT_PATH = "Prefabs/";
    /// <summary>
    /// Unlike PREFAB_ROOT_PATH, these folders start with Assets/ and the paths built from them end
    /// in .prefab, which is not the form Resources.Load takes: that call expects a path relative to
    /// a Resources folder with no extension.
    /// </summary>
    public static string PREFAB_BASE_PATH = "Assets/Resources/Prefabs/basic/";
    public static string PREFAB_TRAPS_BASE_PATH = "Assets/Resources/Prefabs/traps/";
    public static string PREFAB_ENEMIES_BASE_PATH = "Assets/Resources/Prefabs/enemies/";
    public static string PREFAB_PLAYERS_BASE_PATH = "Assets/Resources/Prefabs/players/";


    /// <summary>
    /// C# runs static field initializers in textual order, so PREFAB_BASE_PATH must stay declared
    /// above this line; if it moved below, it would still be null here, null joins as an empty
    /// string, and this path would become just Camera.prefab.
    /// </summary>
    public static string PREFAB_CAMERA_PATH = PREFAB_BASE_PATH + "Camera.prefab";
    public static string PREFAB_LIGHT_PATH = PREFAB_BASE_PATH + "Light.prefab";
    public static string PREFAB_LEVELDATA_PATH = PREFAB_BASE_PATH + "LevelData.prefab";

    //normal walls
    public static string PREFAB_WALL_NORMAL_PATH = PREFAB_BASE_PATH + "wall.prefab";
    public static string PREFAB_WALL_LT_PATH = PREFAB_BASE_PATH + "wall_c_LT.prefab";
    public static string PREFAB_WALL_RT_PATH = PREFAB_BASE_PATH + "wall_c_RT.prefab";
    public static string PREFAB_WALL_RB_PATH = PREFAB_BASE_PATH + "wall_c_RB.prefab";
    public static string PREFAB_WALL_LB_PATH = PREFAB_BASE_PATH + "wall_c_LB.prefab";
    public static string PREFAB_WALL_Q_NORMAL_PATH = PREFAB_BASE_PATH + "wall_q.prefab";
    public static string PREFAB_WALL_Q_LT_PATH = PREFAB_BASE_PATH + "wall_q_c_LT.prefab";
    public static string PREFAB_WALL_Q_RT_PATH = PREFAB_BASE_PATH + "wall_q_c_RT.prefab";
    public static string PREFAB_WALL_Q_RB_PATH = PREFAB_BASE_PATH + "wall_q_c_RB.prefab";
    public static string PREFAB_WALL_Q_LB_PATH = PREFAB_BASE_PATH + "wall_q_c_LB.prefab";
    public static string PREFAB_WALL_N_NORMAL_PATH = PREFAB_BASE_PATH + "wall_N.prefab";
    public static string PREFAB_WALL_N_LT_PATH = PREFAB_BASE_PATH + "wall_N_c_LT.prefab";
    public static string PREFAB_WALL_N_RT_PATH = PREFAB_BASE_PATH + "wall_N_c_RT.prefab";
    public static string PREFAB_WALL_N_RB_PATH = PREFAB_BASE_PATH + "wall_N_c_RB.prefab";
    public static string PREFAB_WALL_N_LB_PATH = PREFAB_BASE_PATH + "wall_N_c_LB.prefab";
    public static string PREFAB_WALL_N_HOR_PATH = PREFAB_BASE_PATH + "wall_N_horz.prefab";
    /// <summary>
    /// Gives the same file as PREFAB_WALL_N_NORMAL_PATH, so the vertical and plain N walls load one
    /// prefab; only the horizontal piece has its own file.
    /// </summary>
    public static string PREFAB_WALL_N_VER_PATH = PREFAB_BASE_PATH + "wall_N.prefab";

    /// <summary>
    /// The P family has the four corner pieces but no base or straight piece of its own.
    /// </summary>
    public static string PREFAB_WALL_P_LT_PATH = PREFAB_BASE_PATH + "wall_P_c_LT.prefab";
    public static string PREFAB_WALL_P_RT_PATH = PREFAB_BASE_PATH + "wall_P_c_RT.prefab";
    public static string PREFAB_WALL_P_RB_PATH = PREFAB_BASE_PATH + "wall_P_c_RB.prefab";
    public static string PREFAB_WALL_P_LB_PATH = PREFAB_BASE_PATH + "wall_P_c_LB.prefab";


    /// <summary>
    /// These trap pieces live in the basic folder, not under PREFAB_TRAPS_BASE_PATH, and the
    /// vertical entry again shares the plain file trap_N.prefab.
    /// </summary>
    public static string PREFAB_TRAP_N_NORMAL_PATH = PREFAB_BASE_PATH + "trap_N.prefab";
    public static string PREFAB_TRAP_N_LT_PATH = PREFAB_BASE_PATH + "trap_N_c_LT.prefab";
    public static string PREFAB_TRAP_N_RT_PATH = PREFAB_BASE_PATH + "trap_N_c_RT.prefab";
    public static string PREFAB_TRAP_N_RB_PATH = PREFAB_BASE_PATH + "trap_N_c_RB.prefab";
    public static string PREFAB_TRAP_N_LB_PATH = PREFAB_BASE_PATH + "trap_N_c_LB.prefab";
    public static string PREFAB_TRAP_N_HOR_PATH = PREFAB_BASE_PATH + "trap_N_horz.prefab";
    public static string PREFAB_TRAP_N_VER_PATH = PREFAB_BASE_PATH + "trap_N.prefab";


    public static string PREFAB_FLOOR_NORMAL_PATH = PREFAB_BASE_PATH + "floor.prefab";
    public static string PREFAB_FLOOR_LT_PATH = PREFAB_BASE_PATH + "floor_c_LT.prefab";
    public static string PREFAB_FLOOR_RT_PATH = PREFAB_BASE_PATH + "floor_c_RT.prefab";
    public static string PREFAB_FLOOR_RB_PATH = PREFAB_BASE_PATH + "floor_c_RB.prefab";
    public static string PREFAB_FLOOR_LB_PATH = PREFAB_BASE_PATH + "floor_c_LB.prefab";

    /// <summary>
    /// File names need not match field names: the coin path loads star.prefab and the final point
    /// loads final.prefab.
    /// </summary>
    public static string PREFAB_COIN_PATH = PREFAB_BASE_PATH + "star.prefab";
    public static string PREFAB_FINALPOINT_PATH = PREFAB_BASE_PATH + "final.prefab";
    /// <summary>
    /// Though it shares the FINALPOINT prefix, this path comes from the traps folder, and the
    /// player prefab below comes from the players folder.
    /// </summary>
    public static string PREFAB_FINALPOINT_EXPBOX_EPATH = PREFAB_TRAPS_BASE_PATH + "FinalPointExpBox.prefab";
    public static string PREFAB_TRAPWALL_PATH = PREFAB_BASE_PATH + "trap.prefab";
    public static string PREFAB_BACKGROUND_PATH = PREFAB_BASE_PATH + "bg.prefab";
    public static string PREFAB_BALL_PATH = PREFAB_PLAYERS_BASE_PATH + "player1.prefab";
    public static string PREFAB_CORE_PATH = PREFAB_BASE_PATH + "Core.prefab";

    public static string PREFAB_FLOOR_P_LT_PATH = PREFAB_BASE_PATH + "floor_P_c_LT.prefab";
    public static string PREFAB_FLOOR_P_RT_PATH = PREFAB_BASE_PATH + "floor_P_c_RT.prefab";
    public static string PREFAB_FLOOR_P_RB_PATH = PREFAB_BASE_PATH + "floor_P_c_RB.prefab";
    public static string PREFAB_FLOOR_P_LB_PATH = PREFAB_BASE_PATH + "floor_P_c_LB.prefab";

    /// <summary>
    /// Builds the same string as PREFAB_TRAPWALL_PATH, so both fields load trap.prefab.
    /// </summary>
    public static string PREFAB_TRAP_WALL_NORMAL_PATH = PREFAB_BASE_PATH + "trap.prefab";
    public static string PREFAB_TRAP_WALL_LT_PATH = PREFAB_BASE_PATH + "trap_c_LT.prefab";
    public static string PREFAB_TRAP_WALL_RT_PATH = PREFAB_BASE_PATH + "trap_c_RT.prefab";
    public static string PREFAB_TRAP_WALL_RB_PATH = PREFAB_BASE_PATH + "trap_c_RB.prefab";
    public static string PREFAB_TRAP_WALL_LB_PATH = PREFAB_BASE_PATH + "trap_c_LB.prefab";

    public static string PREFAB_TRAP_WALL_Q_NORMAL_PATH = PREFAB_BASE_PATH + "trap_q.prefab";
    public static string PREFAB_TRAP_WALL_Q_LT_PATH = PREFAB_BASE_PATH + "trap_q_c_LT.prefab";
    public static string PREFAB_TRAP_WALL_Q_RT_PATH = PREFAB_BASE_PATH + "trap_q_c_RT.prefab";
    public static string PREFAB_TRAP_WALL_Q_RB_PATH = PREFAB_BASE_PATH + "trap_q_c_RB.prefab";
    public static string PREFAB_TRAP_WALL_Q_LB_PATH = PREFAB_BASE_PATH + "trap_q_c_LB.prefab";

    public static string PREFAB_CHECK_POINT_PATH = PREFAB_BASE_PATH + "CheckPoint.prefab";

    /// <summary>
    /// The numeric suffixes in these file names repeat the values of GOT_WALL_THORN_DOWN_10 to
    /// GOT_WALL_THORN_RIGHT_13, in the order down, left, up, right.
    /// </summary>
    public static string PREFAB_WALL_THORN_DOWN_10_PATH = PREFAB_BASE_PATH + "wall_thorn_down_10.prefab";
    public static string PREFAB_WALL_THORN_LEFT_11_PATH = PREFAB_BASE_PATH + "wall_thorn_left_11.prefab";
    public static string PREFAB_WALL_THORN_UP_12_PATH = PREFAB_BASE_PATH + "wall_thorn_up_12.prefab";
    public static string PREFAB_WALL_THORN_RIGHT_13_PATH = PREFAB_BASE_PATH + "wall_thorn_right_13.prefab";

    public static string PREFAB_TELEPORT_PATH = PREFAB_BASE_PATH + "teleport2.prefab";
    public static string PREFAB_ROAD_DOT_PATH = PREFAB_BASE_PATH + "RoadDot.prefab";
    public static string PREFAB_EXPLOSION_PATH = PREFAB_TRAPS_BASE_PATH + "Explosion_block.prefab";
    public static string PREFAB_THORNB_BALL_PATH = PREFAB_ENEMIES_BASE_PATH + "thornBall2.prefab";
    public static string PREFAB_UMBRELLA_PATH = PREFAB_ENEMIES_BASE_PATH + "Umbrella.prefab";
    /// <summary>
    /// The enum lists cannon types 24 to 27 as down, left, up, right, while these four fields are
    /// declared down, up, left, right.
    /// </summary>
    public static string PREFAB_CANNON_DOWN_PATH = PREFAB_ENEMIES_BASE_PATH + "Cannon_down.prefab";
    public static string PREFAB_CANNON_UP_PATH = PREFAB_ENEMIES_BASE_PATH + "Cannon_up.prefab";
    public static string PREFAB_CANNON_LEFT_PATH = PREFAB_ENEMIES_BASE_PATH + "Cannon_left.prefab";
    public static string PREFAB_CANNON_RIGHT_PATH = PREFAB_ENEMIES_BASE_PATH + "Cannon_right.prefab";
    public static string PREFAB_FOLLOWING_DOG_PATH = PREFAB_ENEMIES_BASE_PATH + "FollowingDogBox.prefab";
    public static string PREFAB_MULTI_FUNCTION_PLATFORM_PATH = PREFAB_ENEMIES_BASE_PATH + "MultiFunctionPlatform.prefab";
    public static string PREFAB_SIMPLE_PLATFORM_PATH = PREFAB_ENEMIES_BASE_PATH + "SimplePlatform.prefab";
    public static string PREFAB_ELEVATOR_PATH = PREFAB_ENEMIES_BASE_PATH + "Elevator.prefab";
    public static string PREFAB_FLOOR_THORN_PATH = PREFAB_ENEMIES_BASE_PATH + "FloorThorn.prefab";
    public static string PREFAB_DRAGON_HOUSE_PATH = PREFAB_ENEMIES_BASE_PATH + "DragonHouse.prefab";
    public static string PREFAB_TRAMP_LT_PATH = PREFAB_TRAPS_BASE_PATH + "tramp_LT.prefab";
    public static string PREFAB_TRAMP_RT_PATH = PREFAB_TRAPS_BASE_PATH + "tramp_RT.prefab";
    public static string PREFAB_TRAMP_RB_PATH = PREFAB_TRAPS_BASE_PATH + "tramp_RB.prefab";
    public static string PREFAB_TRAMP_LB_PATH = PREFAB_TRAPS_BASE_PATH + "tramp_LB.prefab";
    /// <summary>
    /// As with the static thorn walls, the suffixes 19 to 22 in these file names equal the values
    /// GOT_THORN_DOWN_19 to GOT_THORN_RIGHT_22.
    /// </summary>
    public static string PREFAB_THORN_DOWN_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_down_19.prefab";
    public static string PREFAB_THORN_LEFT_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_left_20.prefab";
    public static string PREFAB_THORN_UP_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_up_21.prefab";
    public static string PREFAB_THORN_RIGHT_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_right_22.prefab";
    public static string PREFAB_THORN_CORNER_LT_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_LT.prefab";
    public static string PREFAB_THORN_CORNER_RT_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_RT.prefab";
    public static string PREFAB_THORN_CORNER_RB_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_RB.prefab";
    public static string PREFAB_THORN_CORNER_LB_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_wall_thorn_LB.prefab";
    public static string PREFAB_THORN_DOUBLE_SIDE_HORZ_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_double_side_thorn_hor.prefab";
    public static string PREFAB_THORN_DOUBLE_SIDE_VERT_PATH = PREFAB_TRAPS_BASE_PATH + "dynamic_double_side_thorn_vert.prefab";
    public static string PREFAB_MAGIC_BOX_PATH = PREFAB_TRAPS_BASE_PATH + "MagicBox.prefab";
    public static string PREFAB_KEY_BOX_PATH = PREFAB_TRAPS_BASE_PATH + "KeyBox.prefab";
    public static string PREFAB_BIG_COIN_PATH = PREFAB_BASE_PATH + "BigCoin.prefab";

    /// <summary>
    /// 编辑器所需的临时文件夹
    /// </summary>
    public static string EDITOR_TMP_SCENE_BASE_PATH = "Assets/LevelEditor/Scenes/";

    /// <summary>
    /// The material folders are built by the same in-order joining, so MATERIALS_BASE_PATH must
    /// stay above the three folders derived from it.
    /// </summary>
    public static string MATERIALS_BASE_PATH = "Assets/Artworks/Materials/";
    public static string MAT_BG_BASE_PATH = MATERIALS_BASE_PATH + "Backgrounds/";
    public static string MAT_FLOOR_BASE_PATH = MATERIALS_BASE_PATH + "Floors/";
    public static string MAT_WALL_BASE_PATH = MATERIALS_BASE_PATH + "Walls/";


    /// <summary>
    /// Like every folder constant here it ends with a slash, so a file name can be appended
    /// directly, as the prefab and material paths above do.
    /// </summary>
    public static string TMP_PATH = "Assets/tmp/";

    /// <summary>
    /// A shared float tolerance; since it is a writable static, changing it alters every place that
    /// reads it afterwards.
    /// </summary>
    public static float EPSILON = 0.001f;

    /// <summary>
    /// One level-configuration entry: an object type, a parameter string not parsed here, and extra
    /// data typed as object, which a reader must cast back to the type that was stored.
    /// </summary>
    public class MAP_CFG_ITEM
    {
        public GAME_OBJ_TYPE type;
        public string paramString;
        public object attachedData; //可能有具体关卡的附带的还原数据
    }

    /// <summary>
    /// Every member has an explicit number, so adding or reordering members leaves existing values
    /// unchanged; the numbers have gaps, with 8 and 9 unused and a jump from 43 to 100.
    /// </summary>
    public enum GAME_OBJ_TYPE
    {
        /// <summary>
        /// The only negative value, below every other member.
        /// </summary>
        GOT_NUL = -1,
        GOT_BACKGROUND = 0,
        GOT_NORMAL_WALL = 1,
        GOT_NORMAL_FLOOR = 2,
        GOT_TRAP_WALL = 3,
        GOT_PLAYER_SPAWN_POINT = 4,
        GOT_FINAL_POINT = 5,
        GOT_COIN_POINT = 6,
        GOT_CHECK_POINT = 7,
        GOT_WALL_THORN_DOWN_10 = 10,
        GOT_WALL_THORN_LEFT_11 = 11,
        GOT_WALL_THORN_UP_12 = 12,
        GOT_WALL_THORN_RIGHT_13 = 13,
        GOT_EXPENSION_BLCOK = 14,
        GOT_THORN_BALL_HORIZONTAL = 15,
        GOT_THORN_BALL_VERTICAL = 16,
        GOT_UMBRELLA = 17,
        GOT_TELEPORT = 18,
        GOT_THORN_DOWN_19 = 19,
        GOT_THORN_LEFT_20 = 20,
        GOT_THORN_UP_21 = 21,
        GOT_THORN_RIGHT_22 = 22,
        GOT_ROAD_DOT = 23,
        /// <summary>
        /// The cannon types follow the down, left, up, right order of the thorn types, the same
        /// order as cases 0 to 3 in the dragon house's direction switch.
        /// </summary>
        GOT_CANNON_FIRE_DOWN_24 = 24,
        GOT_CANNON_FIRE_LEFT_25 = 25,
        GOT_CANNON_FIRE_UP_26 = 26,
        GOT_CANNON_FIRE_RIGHT_27 = 27,
        GOT_FOLLOWING_DOG = 28,
        GOT_ELEVATOR = 29,
        GOT_FLOOR_THORN = 30,
        GOT_DRAGON = 31,
        GOT_MULTI_FUNCTION_PLATFORM = 32,
        GOT_ROTATION_CUBE = 33,
        /// <summary>
        /// Corner thorn types run 34 to 37 in the order LT, RT, RB, LB, the same suffix order as
        /// the corner prefab paths.
        /// </summary>
        GOT_THORN_CORNER_LT = 34,
        GOT_THORN_CORNER_RT = 35,
        GOT_THORN_CORNER_RB = 36,
        GOT_THORN_CORNER_LB = 37,
        GOT_THORN_DOUBLE_SIDE_HORIZONTAL = 38,
        GOT_THORN_DOUBLE_SIDE_VERTICAL = 39,
        GOT_MAGIC_BOX = 40,
        GOT_KEY = 41,
        GOT_TRAMPOLINE = 42,
        GOT_BIG_COIN = 43,
        GOT_FIXED_THORN_WALL = 100,
        GOT_DYNAMIC_THORN_WALL = 101,
        GOT_OCCUPIED = 255,
    }
    /// <summary>
    /// Separate from CannonBulletControl.DIRECTION, which the cannon uses for firing; this enum has
    /// just the two members X and Z.
    /// </summary>
    public enum DIRECTION { X, Z } // an elevator's movingDirection: 0 moves along x, 1 along z

    public static int IPHONE_X_Y_OFFSET = 95;

    /// <summary>
    /// Starts false; as a writable static it can be switched at runtime, and every later read sees
    /// the change.
    /// </summary>
    public static bool DEBUG_EDITION = false;
}
