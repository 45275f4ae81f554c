/// <summary>
/// Localization keys; KeyParser.GetKey turns each into "Localization." plus its name.
/// </summary>
public enum Key {
	none,
	DoNotTranslate,
	Play,
	Music,
	Language,
	Credits,
	Controls,
	Next,
	Restart,
	Levels,
	BestTime,
	Completed,
	Uncompleted,
	Back,
	Tutorial,
	PressToStart,
	Classic,
	FirstRoll,
	ObstacleCourse
}
