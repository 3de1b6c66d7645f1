/// <summary>
/// Side a field-side object comes in from, drawn as 0 or 1.
/// </summary>
public enum SIDE { LEFT = 0, RIGHT = 1 }

/// <summary>
/// Field-side obstacle kinds, by the ids in InGameCollection's external obstacle lists.
/// </summary>
public enum ExternalType { WIND_OF_FAN = 1 }

public enum StoreTab { CHAR, GEM, COIN, GACHAPON }

/// <summary>
/// What a price is paid in.
/// </summary>
public enum ValueType { NONE, COIN, GEM }

/// <summary>
/// Sound group ids in SoundFXData.AllSound for the ground-touch effects.
/// </summary>
public static class MusicSound { public const int TOUCH_DESTROY_BOMB = 6, TOUCH_DESTROY_BOMB_TWO = 7, EAT_POP = 8; }
