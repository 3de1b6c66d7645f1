namespace Core {
    public enum GameState { MENU, SELECT_WORLD, PLAY, SETTING, RESULT, SELECT_PLAY, SELECT_COMPETTITIVE }

    /// <summary>
    /// Story mode is read under four names (NORMAL, NON_ENDLESS, STAGE, CLASSIC); they are one value.
    /// </summary>
    public enum PlayMode { NORMAL = 0, NON_ENDLESS = NORMAL, STAGE = NORMAL, CLASSIC = NORMAL, ENDLESS }

    public enum PlayType { CLASSIC_STAGE, TIME_ATTACK, BLOCK_DESTROYER, STAR_HIDING }

    /// <summary>
    /// Steps of the first tutorial track, compared with Game.getTutorState(); NONE and INTRO are both
    /// the first step (stage 1-1).
    /// </summary>
    public static class TutorState { public const int NONE = 0, INTRO = 0, GO_AFTER_CHOOSE = 1, GO_AFTER_FREE_ITEM = 2; }

    /// <summary>
    /// Steps of the challenge tutorial track, compared with Game.getTutorState2().
    /// </summary>
    public static class TutorState2 { public const int UNLOCK_STAGE_BUTTON = 1, CLEAR_STAGE_PLS_CHAL = 2; }

    /// <summary>
    /// NONE and FREE are both the plain piece, which is 0.
    /// </summary>
    public enum ObstructAddOn { NONE = 0, FREE = NONE, OBSTRUCTION, TRAP }
}
