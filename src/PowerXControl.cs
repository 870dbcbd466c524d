/*
 * The power bar of the in-game page fills at 100 points; each road dot adds 1 point
 * (LevelControl.AddRoadDots). PROGRESS_TYPE holds the points other events add.
 */
public class PowerXControl {
    public static class PROGRESS_TYPE {
        public const int OPEN_BOX = 10; // a box with coins inside breaks open
    }
}
