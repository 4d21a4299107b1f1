/*
 * The tutorial chapter a level opens: the moving hand, a message at the start, or the double-tap hint.
 */
public enum TutorialKind
{
	Hand,
	StartMessage,
	DoubleTap
}
