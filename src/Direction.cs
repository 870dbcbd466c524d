/*
 * The four diagonal directions a trampoline throws the player, as stored in TrampolineData.direction
 * (0 is the default).
 */
public enum Direction {
    RIGHT_UP = 0,
    LEFT_UP = 1,
    LEFT_DOWN = 2,
    RIGHT_DOWN = 3,
}
