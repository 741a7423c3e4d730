/// <summary>
/// Clip indices of SoundController.Allaudio played when a drum stops
/// </summary>
public enum EnumMovAudio
{
    /// <summary>
    /// Each value indexes the clips; the example loads 38, so 32 is the highest used.
    /// </summary>
    Stop = 10,
    TotemStop = 11,
    GirlStop = 12,
    CrystalStop = 13,
    WildStop = 32
}

/// <summary>
/// Source indices of SoundController.AllSources
/// </summary>
public enum EnumAudioMixer
{
    Sounds = 0
}
