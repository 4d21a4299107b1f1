/*
 * A centred window with a mask object that its subclasses move onto the control in focus.
 */
using UnityEngine;

public class MaskedWindow : CenterWindow
{
	public GameObject mask = null;
}
