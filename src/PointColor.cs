/*
 * The colours of dots and areas, named "Color" + the colour id of the level data.
 */
public enum PointColor
{
	Color1,
	Color2,
	Color3,
	Color4
}
