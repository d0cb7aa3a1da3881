/// <summary>
/// Lists six power-of-two sizes, 32 through 1024, each value equal to its number.
/// </summary>
public enum CRTScanLinesSizes { S32 = 32, S64 = 64, S128 = 128, S256 = 256, S512 = 512, S1024 = 1024 };
