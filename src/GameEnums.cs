/*
 * Game-wide enums for board editing, stone kinds, game modes, grades and power-ups; the XmlEnum
 * attributes fix the text written and read when a GameTypeEnum is XML-serialized.
 */
using System.Xml.Serialization;

/// <summary>
/// Values are powers of two so modes combine, e.g. Board | Background = 5.
/// </summary>
[System.Flags]
public enum BoardEditMode
{
	None = 0,
	Board = 1,
	Foreground = 2,
	Background = 4,
}

public enum GameStoneTypesEnum
{
	NumberOne,
	NumberTwo,
	NumberThree,
	NumberFour,
	NumberFive,
	NumberSix,
	Bomb,
	Bubble,
	Coin,
	Key,
	BreakableWall,
	Wall,
	Lock,
}

public enum GameTypeEnum
{
	[XmlEnum(Name = "Normal")]
	Normal,
	[XmlEnum(Name = "LimitedMoves")]
	LimitedMoves,
	[XmlEnum(Name = "TimeCollapsing")]
	TimeCollapsing,
	[XmlEnum(Name = "TimeChasing")]
	TimeChasing,
	[XmlEnum(Name = "Stamina")]
	Stamina,
	[XmlEnum(Name = "Fight")]
	Fight,
	[XmlEnum(Name = "Boss")]
	Boss,
}

public enum GradeType
{
	None,
	Bronze,
	Silver,
	Gold,
}

public enum NumberStoneTypes
{
	One,
	Two,
	Three,
	Four,
	Five,
	Six,
	/// <summary>
	/// None comes after Six, so its ordinal is 6 rather than 0.
	/// </summary>
	None,
}

public enum PowerUpType
{
	None,
	SwtichTwoTiles,
	FreeCombination,
	GoToTresor,
	GoldToMovement,
	GoBack,
	FreeMove,
	LifeRestore,
	BonusAddOrSub,
	Shield,
	Invincible,
	TrapCancel,
	Other_0,
	Other_1,
	Other_2,
	Other_3,
}
