/*
 * Enumerations shared by the game: trick kinds, keys for AudioManager's one-shot and looping audio
 * tables, and camera modes.
 */
namespace MotoJump
{
    public enum Tricks
    {
        BackFlip,
        FrontFlip,
        Superman,
        Lazyboy,
        RockSolid,
        CliffHanger,
        RampBonus,
        Wheelie,
        Crash
    }
    public enum SoundEffects
    {
        TyreScreech01,
        TyreScreech02,
        TyreScreech03,
        TyreScreech04,
        Explosion
    }

    public enum AmbientAudio
    {
        /// <summary>
        /// A selector for every ambient loop at once, not a table entry.
        /// </summary>
        All,
        BikeIdle,
        BikeIdle3000,
        Wind,
        Traffic
    }

    public enum CameraType
    {
        Player,
        Jump,
        Level
    }
}
