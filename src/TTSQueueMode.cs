/// <summary>
/// Two queue modes with explicit values: Flush is 0 and Add is 1.
/// </summary>
public enum TTSQueueMode {
  Flush = 0,
  Add = 1
}
