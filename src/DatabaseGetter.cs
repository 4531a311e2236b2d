/*
 * Static helpers that read and write the game's SQLite tables for settings, achievements,
 * objectives, levels, worlds, themes, questions, unlockable skins and items, and purchases. Each
 * public method fetches the shared SQLiteDB through getDBFile, builds SQL text by concatenating
 * its arguments, steps a SQLiteQuery and releases it. Readers copy rows into info objects or
 * scalars, and writers issue a single UPDATE. Most methods catch exceptions and turn them into a
 * fallback value (false, -1, 0, an empty string or null) or a log line, so callers must treat
 * those values as possible results. A scene object named "CopyDB" carrying a CopyDBFile with its
 * db set must exist before any call.
 */
using UnityEngine;
using Community.CsharpSqlite;
using System;
using System.Text;
using System.Collections.Generic;
 
public class DatabaseGetter {
	public DatabaseGetter () {

	}
		
	/// <summary>
	/// Looks up the scene object "CopyDB" and returns the SQLiteDB held by its CopyDBFile
	/// component, so every caller here shares that one database object. If the object or component
	/// is absent, the lookup throws, the exception is caught and null is returned.
	/// </summary>
	private static SQLiteDB getDBFile() {		
		String message = String.Empty;
		try {
			SQLiteDB db = GameObject.Find("CopyDB").GetComponent<CopyDBFile>().db;
			return db;
		} 
		catch (Exception    e) {
					message += "\nTest Fail with Exception " + e.ToString();
					message += "\n\n Did you copy db into StreamingAssets ?\n";
					return null;
		}
	}

	/// <summary>
	/// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. it's becomes
	/// it''s. Null stays null, and concatenating null into the query text yields an empty literal
	/// ''.
	/// </summary>
	private static string escapeQuote(string s) {
		return s == null ? null : s.Replace("'", "''");
	}
	
	/// <summary>
	/// Reads the first Settings row and maps Sound to a bool: 1 gives true and any other value
	/// false. The while acts as an if, releasing the query before returning from the first row. An
	/// empty table or any exception also yields false, so callers see the same result as sound
	/// being off.
	/// </summary>
	public static bool getSoundSettings()
	{
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Settings;");
			
			while( qrySet.Step() ) {	
				bool sound = qrySet.GetInteger("Sound")==1;
				qrySet.Release();
				return sound;
			}
			qrySet.Release();
		}
		catch
		{
			return false;
		}
		return false;
	}
	/// <summary>
	/// Returns ControlType from the first Settings row, or -1 when the table is empty or the read
	/// throws; callers get -1 in both cases.
	/// </summary>
	public static int getControlsSettings()
	{
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Settings;");
			
			while( qrySet.Step() ) {	
				int controls = qrySet.GetInteger("ControlType");
				qrySet.Release();
				return controls;
			}
			qrySet.Release();
		}
		catch
		{
			return -1;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns Language from the first Settings row, or an empty string when there is no row or the
	/// read throws.
	/// </summary>
	public static string getLanguageSettings()
	{
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Settings;");
			
			while( qrySet.Step() ) {	
				string language = qrySet.GetString("Language");
				qrySet.Release();
				return language;
			}
			qrySet.Release();
		}
		catch
		{
			return String.Empty;
		}
		return String.Empty;
	}

	
	/// <summary>
	/// Stores the flag as 1 or 0 in a quoted literal; with no WHERE clause the value is written to
	/// every Settings row. Returns true whenever Step and Release run without throwing, whether or
	/// not any row changed, and false on an exception.
	/// </summary>
	public static bool updateSoundSettings(bool b)
	{
		try {
			SQLiteDB db = getDBFile();
			SQLiteQuery qry;
			int soundSettings = b? 1:0;
			qry= new SQLiteQuery(db, "UPDATE Settings SET Sound='"+soundSettings+"'");
			qry.Step();
			qry.Release();
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	/// <summary>
	/// Writes the integer as given to every Settings row, e.g. 2 produces SET ControlType='2'; no
	/// range check is made here.
	/// </summary>
	public static bool updateControlSettings(int i)
	{
		try {
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE Settings SET ControlType='"+i+"'");
				qry.Step();
				qry.Release();
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	/// <summary>
	/// The language text goes through escapeQuote before being embedded, so a value containing an
	/// apostrophe stays one literal.
	/// </summary>
	public static bool updateLanguageSettings(string s)
	{
		try {
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE Settings SET Language='"+escapeQuote(s)+"'");
				qry.Step();
				qry.Release();
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	
	/// <summary>
	/// Marks the InAppPurchase row whose IAPID equals the argument as unlocked. An ID with no
	/// matching row is not an SQL error, so the method still returns true; only an exception gives
	/// false.
	/// </summary>
	public static bool updateIAP(int inAppPurchaseID){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE InAppPurchase SET Unlocked='1' WHERE IAPID='"+inAppPurchaseID+"'");
				qry.Step();
				qry.Release();
			
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Same pattern for Achievements keyed by AchievementID: true unless an exception is thrown,
	/// even when no row matched.
	/// </summary>
	public static bool updateAchievements(int achievementID){
		try {
				
			SQLiteDB db = getDBFile();
				
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Achievements SET Unlocked='1' WHERE AchievementID='"+achievementID+"'");
			qry.Step();
			qry.Release();
				
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	
	/// <summary>
	/// Builds one AchievementsInfo per Achievements row in the order SQLite returns them. An empty
	/// table gives an empty list, but an exception gives null and discards the rows read so far, so
	/// callers must check for null.
	/// </summary>
	public static List<AchievementsInfo> getAchievements()
	{
		List<AchievementsInfo> Achievementslist = new List<AchievementsInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements;");
			
			while( qrySet.Step() ) {
	
				AchievementsInfo item = new AchievementsInfo();
			item.achievementID = qrySet.GetInteger("AchievementID");
				item.Description = qrySet.GetString("Description");
				item.unlocked= qrySet.GetInteger("Unlocked");
				item.amount = qrySet.GetInteger("Amount");
	
				Achievementslist.Add(item);
}
			qrySet.Release();
			return Achievementslist;
		}
		catch
		{
			Debug.Log("Error getting achievements");
			return null;
		}
	}

	/// <summary>
	/// Copies every Objectives row into ObjectiveInfo objects, keeping ObjectiveAchieved and
	/// ObjectiveActive as integers. Returns an empty list for no rows and null on an exception.
	/// </summary>
	public static List<ObjectiveInfo> getObjectives()
	{
		List<ObjectiveInfo> Objectiveslist = new List<ObjectiveInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Objectives;");
			
			while( qrySet.Step() ) {
				
				ObjectiveInfo item = new ObjectiveInfo();
				item.id = qrySet.GetInteger("ObjectiveId");
				item.ObjectiveTitle = qrySet.GetString("ObjectiveTitle");
				item.isAchieved= qrySet.GetInteger("ObjectiveAchieved");
				item.amount = qrySet.GetInteger("ObjectiveAmount");
				item.position = qrySet.GetInteger("ObjectivePosition");
				item.isActive = qrySet.GetInteger("ObjectiveActive");
				
				Objectiveslist.Add(item);
			}
			qrySet.Release();
			return Objectiveslist;
		}
		catch
		{
			Debug.Log("Error getting Objectives");
			return null;
		}
	}

	/// <summary>
	/// Sets achieved and clears active in one statement, so the objective drops out of the
	/// candidates of both getNextObjective and getObjectivesList. Failures are only logged and the
	/// caller gets no signal.
	/// </summary>
	public static void updateObjectiveAchieved(int id){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Objectives SET ObjectiveAchieved = 1, ObjectiveActive = 0 WHERE ObjectiveId ='"+id+"'");
			qry.Step();
			qry.Release();
		
		}
		catch
		{
			Debug.Log("Error updating Objectives Achieved");

		}
	}

	/// <summary>
	/// Stores pos in the ObjectivePosition column of the objective with that ObjectiveId; an
	/// unmatched id changes nothing and errors are only logged.
	/// </summary>
	public static void updateObjectivePosition(int id, int pos){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Objectives SET ObjectivePosition = '"+pos+"'  WHERE ObjectiveId ='"+id+"'");
			qry.Step();
			qry.Release();
			
		}
		catch
		{
			Debug.Log("Error updating Objectives Position");
			
		}
	}

	/// <summary>
	/// Marks the objective active, which removes it from getNextObjective's candidates (that query
	/// wants ObjectiveActive = 0), while it still appears in getObjectivesList until achieved.
	/// </summary>
	public static void updateObjectiveActive(int id){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Objectives SET ObjectiveActive = 1 WHERE ObjectiveId ='"+id+"'");
			qry.Step();
			qry.Release();
			
		}
		catch
		{
			Debug.Log("Error updating Objectives Active");
			
		}
	}

	/// <summary>
	/// Picks the unachieved, inactive objective with the lowest ObjectiveId, and LIMIT 1 means the
	/// loop body runs at most once. For example, with objective 1 active, 2 achieved and 3 neither,
	/// objective 3 is returned. If no row qualifies, the ObjectiveInfo created above comes back
	/// with the values a new ObjectiveInfo starts with, not null; null comes back only after an
	/// exception.
	/// </summary>
	public static ObjectiveInfo getNextObjective()
	{
		ObjectiveInfo item = new ObjectiveInfo ();

		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "Select *  from Objectives where ObjectiveActive = 0 AND ObjectiveAchieved = 0 order by ObjectiveId asc Limit 1");
			
			while( qrySet.Step() ) {
				
		
				item.id = qrySet.GetInteger("ObjectiveId");
				item.ObjectiveTitle = qrySet.GetString("ObjectiveTitle");
				item.isAchieved= qrySet.GetInteger("ObjectiveAchieved");
				item.amount = qrySet.GetInteger("ObjectiveAmount");
				item.position = qrySet.GetInteger("ObjectivePosition");
				item.isActive = qrySet.GetInteger("ObjectiveActive");

			}
			qrySet.Release();
			return item;
		}
		catch
		{
			Debug.Log("Error getting Next Objective");
			return null;
		}
	}
	/// <summary>
	/// Returns up to three unachieved objectives, lowest ObjectiveId first, whether active or not.
	/// For example, if ids 1 and 2 are achieved and 3 to 6 are not, the list holds 3, 4 and 5.
	/// Returns null on an exception.
	/// </summary>
	public static List<ObjectiveInfo> getObjectivesList()
	{
		List<ObjectiveInfo> Objectiveslist = new List<ObjectiveInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "Select * from Objectives where ObjectiveAchieved = 0 order by ObjectiveId asc Limit 3");
			
			while( qrySet.Step() ) {
				
				ObjectiveInfo item = new ObjectiveInfo();
				item.id = qrySet.GetInteger("ObjectiveId");
				item.ObjectiveTitle = qrySet.GetString("ObjectiveTitle");
				item.isAchieved= qrySet.GetInteger("ObjectiveAchieved");
				item.amount = qrySet.GetInteger("ObjectiveAmount");
				item.position = qrySet.GetInteger("ObjectivePosition");
				item.isActive = qrySet.GetInteger("ObjectiveActive");
				
				Objectiveslist.Add(item);
			}
			qrySet.Release();
			return Objectiveslist;
		}
		catch
		{
			Debug.Log("Error getting Objectives List");
			return null;
		}
	}

	/// <summary>
	/// Returns the Unlocked column of the achievement with that ID. A missing row and a failed
	/// query both fall through to 0.
	/// </summary>
	public static int isAchievementUnlocked(int achievementID)
	{
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements WHERE AchievementID='"+achievementID+"';");
			
			while( qrySet.Step() ) {	int unlocked = qrySet.GetInteger("Unlocked"); qrySet.Release(); return unlocked;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isAchievementUnlocked");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the AfterDescription text for the achievement, or an empty string when no row
	/// matches or the query throws. The three lookups below follow the same pattern for IconName,
	/// GameCenterID and AndroidID.
	/// </summary>
	public static string getAchievementTextByID(int achievementID){
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements WHERE AchievementID='"+achievementID+"';");
			
			while( qrySet.Step() ) {	string text = qrySet.GetString("AfterDescription"); qrySet.Release(); return text;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isAchievementUnlocked");
		}
		
		return String.Empty;
	}

	public static string getAchievementIconByID(int achievementID){
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements WHERE AchievementID='"+achievementID+"';");
			
			while( qrySet.Step() ) {	string icon = qrySet.GetString("IconName"); qrySet.Release(); return icon;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isAchievementUnlocked");
		}
		
		return String.Empty;
	}
	
	public static string getAchievementGCIDByID(int achievementID){
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements WHERE AchievementID='"+achievementID+"';");
			
			while( qrySet.Step() ) {	string gcid = qrySet.GetString("GameCenterID"); qrySet.Release(); return gcid;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isAchievementUnlocked");
		}
		
		return String.Empty;
	}
	
	public static string getAchievementAndroidIDByID(int achievementID){
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Achievements WHERE AchievementID='"+achievementID+"';");
			
			while( qrySet.Step() ) {	string androidId = qrySet.GetString("AndroidID"); qrySet.Release(); return androidId;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isAchievementUnlocked");
		}
		
		return String.Empty;
	}

	/// <summary>
	/// Sets unlocked to 1 on the CharacterSkins row with that id; an unmatched id changes nothing
	/// and failures are only logged.
	/// </summary>
	public static void updateCharacterSkins(int id){
		try {
			
				SQLiteDB db = getDBFile();
			
				SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE CharacterSkins SET unlocked= 1 WHERE id='"+id+"'");
				qry.Step();
				qry.Release();
			}
			catch
			{
			Debug.Log("Error unlocking Skins");
				
			}
	}
	/// <summary>
	/// Same unlock for CharacterItems, matched by id.
	/// </summary>
	public static void updateCharacterItems(int id){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE CharacterItems SET unlocked = 1 WHERE id='"+id+"'");
				qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error unlocking Character Items");
			
		}
	}


	/// <summary>
	/// Overwrites Stars on the level whose id column matches, with no comparison to a previous
	/// value. getLevelStars also reads by id, while isLevelUnlocked and getNumberOfStars look
	/// levels up by LevelID.
	/// </summary>
	public static void updateNumberOfStars (int levelID, int stars){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
				qry= new SQLiteQuery(db, "UPDATE Levels SET Stars='"+stars+"' WHERE id='"+levelID+"'");
				qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error updating stars");
			
		}
	}

	/// <summary>
	/// Returns the stored Score for the level with that id, or 0 if no row matches or the query
	/// throws.
	/// </summary>
	public static int getLevelScore(int levelID)
	{
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE id='"+levelID+"';");
			
			while( qrySet.Step() ) {	int score = qrySet.GetInteger("Score"); qrySet.Release(); return score;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in getLevelScore");
		}
		
		return 0;
	}
	
	
	/// <summary>
	/// Reads Stars by the id column; getNumberOfStars reads the same column keyed on LevelID.
	/// </summary>
	public static int getLevelStars(int levelID)
	{
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE id='"+levelID+"';");
			
			while( qrySet.Step() ) {	int stars = qrySet.GetInteger("Stars"); qrySet.Release(); return stars;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in getLevelStars");
		}
		
		return 0;
	}
	
	
	/// <summary>
	/// Replaces the level's Score unconditionally; GetJourneyScore and GetWorldScoreByWorldId sum
	/// these stored values.
	/// </summary>
	public static void updateLevelScore (int levelID, int score){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Levels SET Score='"+score+"' WHERE id='"+levelID+"'");
			qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error updating Score");
			
		}
	}

	

	/// <summary>
	/// Clears progress on every level (Time, Potion, Mushroom, Score, MushroomsNum and Unlocked set
	/// to 0) and then unlocks LevelID 1. The order matters: the first statement relocks all levels,
	/// so running the second one first would leave no level unlocked. Stars are not touched here,
	/// because resetLevels clears those. This method has no try/catch, so an exception reaches the
	/// caller.
	/// </summary>
	public static void resetGame(){
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Levels SET Time = '0', Potion = '0', Mushroom = '0', Score = '0', MushroomsNum = '0', Unlocked = '0'");
			qry.Step();
			qry.Release();
			
			SQLiteQuery qry2;
			qry2= new SQLiteQuery(db, "UPDATE Levels SET Unlocked = '1' WHERE LevelID='1'");
			qry2.Step();
			qry2.Release();
			
	}

	/// <summary>
	/// Adds MushroomsNum over every Levels row, e.g. rows holding 2, 0 and 5 give 7. An exception
	/// is logged and 0 is returned.
	/// </summary>
	public static int getMushroomsNum(){
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels;");
			int mushrooms = 0;
			while( qrySet.Step() ) {	
				mushrooms +=qrySet.GetInteger("MushroomsNum");
			}
			qrySet.Release();
			return mushrooms;
		}
		catch
		{
			Debug.Log("Error getting mushrooms");
		}
		return 0;
	}

	/// <summary>
	/// Sets Stars to 0 on every level and keeps all other level columns.
	/// </summary>
	public static void resetLevels(){
		try {
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Levels SET Stars= '0'");
			qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error resetting levels");
			
		}
	}
	
	/// <summary>
	/// Unlocks the level matched on its id column, whereas isLevelUnlocked checks the row matched
	/// on LevelID.
	/// </summary>
	public static void unlockLevel(int levelID){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Levels SET Unlocked='1' WHERE id='"+levelID+"'");
			qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error unlocking level");
			
		}
	}

	/// <summary>
	/// Sets Unlocked on the Worlds row with that id, which getWorlds then reports in
	/// WorldInfo.Unlocked.
	/// </summary>
	public static void unlockWorld(int worldID){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Worlds SET Unlocked = '1' WHERE id ='"+worldID+"'");
			qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error unlocking world");
			
		}
	}

	/// <summary>
	/// Clears the world's Premium value to 0 rather than touching Unlocked, so premium status and
	/// normal unlocking sit in separate columns.
	/// </summary>
	public static void unlockPremiumWorld(int worldID){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Worlds SET Premium = '0' WHERE id ='"+worldID+"'");
			qry.Step();
			qry.Release();
		}
		catch
		{
			Debug.Log("Error unlocking premium world");
			
		}
	}

	/// <summary>
	/// Returns Unlocked for the row whose LevelID matches. When the row is absent or the query
	/// fails it returns 0, the same value resetGame writes for a locked level.
	/// </summary>
	public static int isLevelUnlocked(int levelID)
	{
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE LevelID='"+levelID+"';");
			
			while( qrySet.Step() ) {	int unlocked = qrySet.GetInteger("Unlocked"); qrySet.Release(); return unlocked;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in isLevelUnlocked");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Reads Stars keyed on LevelID, returning 0 for a missing row or an exception.
	/// </summary>
	public static int getNumberOfStars(int levelID)
	{
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE LevelID='"+levelID+"';");
			
			while( qrySet.Step() ) {	int stars = qrySet.GetInteger("Stars"); qrySet.Release(); return stars;}
			qrySet.Release();
		}
		catch
		{
			Debug.Log("error in getNumberOfStars");
		}
		
		return 0;
	}

	/// <summary>
	/// Maps each Themes row to a ThemeInfo, copying Title into ThemeTitle and IconName into Icon.
	/// Returns an empty list for no rows and null on an error.
	/// </summary>
	public static List<ThemeInfo> getThemes()
	{

		List<ThemeInfo> themelist = new List<ThemeInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Themes;");
			
			while( qrySet.Step() ) {
				
				ThemeInfo item = new ThemeInfo();
				item.id = qrySet.GetInteger("id");
				item.ThemeTitle = qrySet.GetString("Title");
				item.Icon= qrySet.GetString("IconName");
				item.QuestionBackground = qrySet.GetString("QuestionBackground");

				themelist.Add(item);
			}
			qrySet.Release();
			return themelist;
		}
		catch
		{
			Debug.Log("Error getting Themes");
			return null;
		}
	}
		
	
	
	

	/// <summary>
	/// Returns only the questions of this theme not yet answered (answered = 0).
	/// updateQuestionAnswered sets the flag to 1 and updateQuestionsAnswered resets all flags, so a
	/// theme's list shrinks as questions are answered and is empty once all are, until the reset
	/// runs.
	/// </summary>
	public static List<QuestionInfo> getQuestionsByThemeId(int themeId)
	{
		
		List<QuestionInfo> questionList = new List<QuestionInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Questions WHERE answered = 0 and themeid ='"+themeId+"';");
			
			while( qrySet.Step() ) {
				

				QuestionInfo item = new QuestionInfo();
				item.id = qrySet.GetInteger("id");
				item.themeid=qrySet.GetInteger("themeid");
				item.difficulty=qrySet.GetInteger("difficulty");
				item.question=qrySet.GetString("question");
				item.trueanswer=qrySet.GetString("trueanswer");
				item.false1=qrySet.GetString("false1");
				item.false2=qrySet.GetString("false2");
				item.answered = qrySet.GetInteger("answered");
				
				questionList.Add(item);
			}
			qrySet.Release();
			return questionList;
		}
		catch
		{
			Debug.Log("Error getting questions");
			return null;
		}
		
	}


	/// <summary>
	/// Sets answered back to 0 on every question, making all of them available again to
	/// getQuestionsByThemeId.
	/// </summary>
	public static void updateQuestionsAnswered(){
		try{

			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Questions SET answered = 0 ");
			qry.Step();
			qry.Release();

		} catch(Exception e){
			Debug.Log("Error updating questions answered "+ e.ToString());
		}
	}
	/// <summary>
	/// Flags one question as answered, so getQuestionsByThemeId stops returning it.
	/// </summary>
	public static void updateQuestionAnswered(int id){
		try{
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Questions SET answered = 1 WHERE id = '"+id+"'");
			qry.Step();
			qry.Release();
			
		} catch(Exception e){
			Debug.Log("Error updating question answered "+ e.ToString());
		}
	}


	/// <summary>
	/// Returns every question at the given difficulty, answered or not. Unlike
	/// getQuestionsByThemeId it does not copy the answered column, so that field keeps its initial
	/// value.
	/// </summary>
	public static List<QuestionInfo> getQuestionsByDifficulty(int difficulty)
	{
		
		List<QuestionInfo> questionList = new List<QuestionInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Questions WHERE difficulty ='"+difficulty+"';");
			
			while( qrySet.Step() ) {
				
				QuestionInfo item = new QuestionInfo();
				item.id = qrySet.GetInteger("id");
				item.themeid=qrySet.GetInteger("themeid");
				item.difficulty=qrySet.GetInteger("difficulty");
				item.question=qrySet.GetString("question");
				item.trueanswer=qrySet.GetString("trueanswer");
				item.false1=qrySet.GetString("false1");
				item.false2=qrySet.GetString("false2");
				
				questionList.Add(item);
			}
			qrySet.Release();
			return questionList;
		}
		catch
		{
			Debug.Log("Error getting questions");
			return null;
		}
		
	}
	
	
	/// <summary>
	/// Rewrites the four text columns of one question, each passed through escapeQuote so
	/// apostrophes survive, e.g. Don't becomes Don''t inside the literal. A null argument is
	/// written as an empty string.
	/// </summary>
	public static void updateQuestionsEncryption(int id, string question, string trueAnswer, string false1Answer, string false2Answer){
		try {
			
			SQLiteDB db = getDBFile();
			
			SQLiteQuery qry;
			qry= new SQLiteQuery(db, "UPDATE Questions SET question='"+escapeQuote(question)+"',trueanswer='"+escapeQuote(trueAnswer)+"',false1='"+escapeQuote(false1Answer)+"',false2='"+escapeQuote(false2Answer)+"'WHERE id='"+id+"'");
			qry.Step();
			qry.Release();
		}
		catch(Exception e)
		{ 
			Debug.Log("Error updating question Encryption/Decryption "+ e.ToString());
			
		}
	}

	/// <summary>
	/// Loads every question regardless of theme, difficulty or answered state, again without the
	/// answered field, and returns null on an exception.
	/// </summary>
	public static List<QuestionInfo> getQuestions()
	{
		
		List<QuestionInfo> questionList = new List<QuestionInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Questions;");
			
			while( qrySet.Step() ) {
				
				QuestionInfo item = new QuestionInfo();
				item.id = qrySet.GetInteger("id");
				item.themeid=qrySet.GetInteger("themeid");
				item.difficulty=qrySet.GetInteger("difficulty");
				item.question=qrySet.GetString("question");
				item.trueanswer=qrySet.GetString("trueanswer");
				item.false1=qrySet.GetString("false1");
				item.false2=qrySet.GetString("false2");
				
				questionList.Add(item);
			}
			qrySet.Release();
			return questionList;
		}
		catch
		{
			Debug.Log("Error getting questions");
			return null;
		}
		
	}


	/// <summary>
	/// Builds a LevelInfo for each level in the world, including the per-difficulty counts
	/// EasyQuestions, MediumQuestions and HardQuestions next to QuestionsNumber. An unknown world
	/// gives an empty list and an exception gives null.
	/// </summary>
	public static List<LevelInfo> getLevelsByWorldId(int WorldId)
	{
		
		List<LevelInfo> levelList = new List<LevelInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE WorldId ='"+WorldId+"';");
			
			while( qrySet.Step() ) {
				
				LevelInfo item = new LevelInfo();
				item.WorldId = qrySet.GetInteger("WorldId");
				item.id=qrySet.GetInteger("id");
				item.Unlocked=qrySet.GetInteger("Unlocked");
				item.LevelNumber=qrySet.GetInteger("LevelNumber");
				item.Score=qrySet.GetInteger("Score");
				item.Stars=qrySet.GetInteger("Stars");
				item.QuestionsNumber=qrySet.GetInteger("QuestionsNumber");
				item.EasyQuestions=qrySet.GetInteger("EasyQuestions");
				item.MediumQuestions=qrySet.GetInteger("MediumQuestions");
				item.HardQuestions=qrySet.GetInteger("HardQuestions");
							
				levelList.Add(item);
			}
			qrySet.Release();
			return levelList;
		}
		catch
		{
			Debug.Log("Error getting levels");
			return null;
		}
		
	}

	/// <summary>
	/// Sums Score over all levels, e.g. scores of 100, 250 and 0 give 350, and returns 0 on an
	/// exception.
	/// </summary>
	public static int GetJourneyScore (){
		int score = 0;
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels");
			
			while( qrySet.Step() ) {
				
				score = score + qrySet.GetInteger("Score");
			}
			qrySet.Release();
			return score;
		}
		catch
		{
			Debug.Log("Error getting JourneyScore");
			return 0;
		}

	}

	/// <summary>
	/// Same sum limited to one world's levels; a world with no levels gives 0.
	/// </summary>
	public static int GetWorldScoreByWorldId (int WorldId){
		int score = 0;
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Levels WHERE WorldId ='"+WorldId+"';");
			
			while( qrySet.Step() ) {
				
				score = score + qrySet.GetInteger("Score");
			}
			qrySet.Release();
			return score;
		}
		catch
		{
			Debug.Log("Error getting WorldScore By ID");
			return 0;
		}
		
	}


	/// <summary>
	/// Copies each Worlds row into a WorldInfo, including StarsToUnlock, the Premium and
	/// PremiumLevel values, and a colour held as separate red, green and blue integers. Returns
	/// null on an exception.
	/// </summary>
	public static List<WorldInfo> getWorlds()
	{
		
		List<WorldInfo> WorldsList = new List<WorldInfo>();
		
		try{
			SQLiteDB db = getDBFile();
			SQLiteQuery qrySet= new SQLiteQuery(db, "SELECT * FROM Worlds;");
			
			while( qrySet.Step() ) {

				WorldInfo item = new WorldInfo();
				item.id = qrySet.GetInteger("id");
				item.Title = qrySet.GetString("Title");
				item.Icon= qrySet.GetString("Icon");
				item.Unlocked=qrySet.GetInteger("Unlocked");
				item.StarsToUnlock=qrySet.GetInteger("StarsToUnlock");
				item.Premium=qrySet.GetInteger("Premium");
				item.red=qrySet.GetInteger("red");
				item.green=qrySet.GetInteger("green");
				item.blue=qrySet.GetInteger("blue");
				item.PremiumLevel = qrySet.GetInteger("PremiumLevel");

				WorldsList.Add(item);
			}
			qrySet.Release();
			return WorldsList;
		}
		catch
		{
			Debug.Log("Error getting Worlds");
			return null;
		}
		
	}
	
}
