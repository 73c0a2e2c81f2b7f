/// <summary>
/// Formats seconds as M:SS or H:MM:SS, dropping any fraction: 3725.9 gives 1 hour, then 125 seconds
/// as 2:05, padded to 02:05, so 1:02:05.
/// </summary>
public class MathExtra {

	// M:SS from whole seconds
	public static string TimeInMinutesAndSeconds(float seconds) {
		int wholeSeconds = (int)seconds;
		return (wholeSeconds / 60) + ":" + (wholeSeconds % 60).ToString().PadLeft(2, '0');
	}

	// H:MM:SS from whole seconds
	public static string TimeInHoursMinutesAndSeconds(float seconds) {
		int wholeSeconds = (int)seconds;
		return (wholeSeconds / 3600) + ":" + TimeInMinutesAndSeconds(wholeSeconds % 3600).PadLeft(5, '0');
	}
}
