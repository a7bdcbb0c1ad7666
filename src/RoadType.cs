/// <summary>
/// The kinds of road piece; ReviveScene faces a revived car by them.
/// </summary>
public enum RoadType {
	Straight,
	Long,
	SmallCurve,
	BigCurve,
	Cross,
}
