/*
 * How a level's dots appear: all at once, or one after another in their order.
 */
public enum LevelKind
{
	Standard = 0,
	ByOrder
}
