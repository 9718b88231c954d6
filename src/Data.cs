/// <summary>
/// The state of the current run, made on first use; the saved stats, achievements and high scores
/// are loaded from UserPrefs when it is made.
/// </summary>
public class Data {
	private static Data _instance;

	public static Data instance {
		get {
			if (_instance == null)
				_instance = new Data();
			return _instance;
		}
	}

	public int score = 0;
	public int combo = 0;
	public bool cameraLocked = false;
	public bool showTunnelAtLevelExit = false;
	public string nextLevel = null;

	public Stats stats = new Stats();
	public Achievements achievements = new Achievements();
	public Highscore highscore = new Highscore();

	public static void reset() {
		_instance = new Data();
	}
}
