/// <summary>
/// Gives each achievement a numeric ID through a static int field. The IDs run from 1 to 26 with no
/// gaps or repeats.
/// </summary>
public class AchievementsIDs
{
	/// <summary>
	/// IDs 1 to 6 cover star totals in the two worlds.
	/// </summary>
	public static int GET_30_STARS_IN_WORLD_1 = 1;
	public static int GET_60_STARS_IN_WORLD_1 = 2;
	public static int GET_30_STARS_IN_WORLD_2 = 3;
	public static int GET_60_STARS_IN_WORLD_2 = 4;
	public static int GET_ALL_STARS_IN_WORLD_1 = 5;
	public static int GET_ALL_STARS_IN_WORLD_2 = 6;
	
	/// <summary>
	/// IDs 7 to 18 count in-game actions such as shots, blocks destroyed, portals used and oil
	/// collected.
	/// </summary>
	public static int SHOOT_300_BALLS = 7;
	public static int SHOOT_500_BALLS = 8;
	public static int DESTROY_60_WOOD_BLOCKS = 9;
	public static int DESTROY_100_WOOD_BLOCKS = 10;
	public static int DESTROY_50_BOMBS = 11;
	public static int DESTROY_50_BALLS_WITH_SPIKES = 12;
	public static int DESTROY_20_BALLS_WITH_LASERS = 13;
	public static int DESTROY_50_BALLS_WITH_LASERS = 14;
	public static int USE_50_PORTALS = 15;
	public static int COLLECT_90_OIL = 16;
	public static int COLLECT_150_OIL = 17;
	public static int COLLECT_2000_OIL = 18;
	
	/// <summary>
	/// IDs 19 to 26 count sessions, restarts, losses and a few other totals. These fields are
	/// static but not readonly, so they can be reassigned at run time.
	/// </summary>
	public static int PLAY_THE_GAME_25_Times = 19;
	public static int PLAY_THE_GAME_99_Times = 20;
	public static int RESTART_100_TIMES = 21;
	public static int RESTART_300_TIMES = 22;
	public static int SUPERNINJA_3_TIMES = 23;
	public static int HIT_200_PLANTS = 24;
	public static int USE_200_MULTIBALL = 25;
	public static int LOSE_200_TIMES = 26;
}
