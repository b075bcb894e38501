using GodLib;

/// <summary>
/// BlackPearl 관련 정보.
/// </summary>
public class BLACK_PEARL_INFO
{
    public long maxBlackPearlValue; // BlackPearl 최대 값
    /// <summary>
    /// This is a double ratio, unlike the long cap above, so converted amounts can carry fractions.
    /// </summary>
    public double joyToPearlRateValue; // Joy > Pearl 변환 비율 값
}
