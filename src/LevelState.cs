/*
 * A level's progress as saved in the profile: not done yet, done, or passed with a skip.
 */
public enum LevelState
{
	Uncompleted = 0,
	Completed,
	Skipped
}
