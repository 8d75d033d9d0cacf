/*
 * Holds static helpers used across the game: finding the tagged GameController, random choices
 * from lists, formatting score rows and ordinals, a name-based collision check, and loading
 * prefabs filtered by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Utils 
{

	public static GameController GetGameController()
	{
		// Stays null and is logged when no object has the tag or it lacks the component.
		GameController gameController = null;
		GameObject gameControllerObject = GameObject.FindWithTag("GameController");

		if (gameControllerObject != null && gameControllerObject.GetComponent<GameController>() != null)
		{
			gameController = gameControllerObject.GetComponent<GameController>();
		}

		if (gameController == null)
		{
			Debug.Log("Cannot find 'GameController' script");
		}

		return gameController;
	}

	public static bool GetRandomBool() {
		// The integer upper bound is exclusive, so this yields 0 or 1 evenly.
		return Random.Range(0, 2) > 0;
	}

	public static int GetRandomIndex<T>(List<T> objectList) {
		return Random.Range(0, objectList.Count);
	}

	public static T GetRandomItem<T>(List<T> objectList) {
		// A null or empty list throws instead of returning a default item.
		if (objectList == null || objectList.Count == 0) {
			throw new System.Exception();
		}

		int index = GetRandomIndex(objectList);
		return objectList[index];
	}

	public static string PadNumericStringWithZeros(int number) {
		// A single digit gets a leading zero, so 5 becomes "05"; 123 stays "123".
		return number.ToString().PadLeft(2, '0');
	}

	/// <summary>
	/// For current rank "1", name "Alexander" and score "1200", the row is "&lt;i&gt;  -&gt;1  Ale
	/// 1200  " followed by a newline and then "&lt;/i&gt;".
	/// </summary>
	public static string CreateScoreRow(string rank, string name, string score, bool isCurrentScore) {


		StringBuilder builder = new StringBuilder();
		const int MaxLetters = 3;

		if (isCurrentScore) {
			builder.Append("<i>");
		}

		builder.AppendFormat("{0,5}", (isCurrentScore ? "->" : string.Empty) + rank);
		builder.Append("  ");


		// A null name or the placeholder "name" is padded to four characters without being cut.
		if (name == null || name.Equals("name", System.StringComparison.InvariantCultureIgnoreCase)) {
			builder.AppendFormat("{0,-4}", name);			
		} else {
			// 4-char string on the left-justified
			builder.AppendFormat("{0,-4}", name.Substring(0, name.Length > MaxLetters ? MaxLetters : name.Length));
		}
		builder.Append(" ");

		// 6-char string on the right-justified
		builder.AppendFormat("{0,6}", score);
		builder.AppendFormat("{0,2}", string.Empty);
		builder.Append("\n");

		if (isCurrentScore) {
			builder.Append("</i>");
		}

		return builder.ToString();
	}

	public static string ConvertToOrdinal(int? nullableNumber) {

		if (nullableNumber == null)
			return string.Empty;

		int number = (int)nullableNumber;

		string ordinalNumber = string.Empty;

		// For 112, 11.2 floors to 11 and the tens digit is 1, giving "112th"; for 21 the tens
		// digit is 2 and 21 % 10 is 1, giving "21st".
		int tensDigit = (int)(System.Math.Floor((decimal)number / 10) % 10);

		if (tensDigit == 1) {
			ordinalNumber = "th";
		} else {
			switch ((number % 10)) {
				case 1:
					ordinalNumber = "st";
					break;
				case 2:
					ordinalNumber = "nd";
					break;
				case 3:
					ordinalNumber = "rd";
					break;
				default:
					ordinalNumber = "th";
					break;
			}
		}

		return string.Format("{0}{1}", number, ordinalNumber);
	}

	/// <summary>
	/// Returns true only when collision and collidee are both non-null and the other collider's
	/// object name contains "Cat", which is case-sensitive.
	/// </summary>
	public static bool HandleCatCollision(Collision2D collision, GameObject collidee, Person personScript, float yOffset)
	{
		bool hasCollided = false;

		if (collision != null)
		{
			if (collidee != null)
			{
			    if (collision.collider.gameObject.name.Contains("Cat"))
			    {
					hasCollided = true;
				}
			}
		}

		return hasCollided;
	}

	public static List<GameObject> LoadPrefabs(string prefabType) {
		// Loads every GameObject under a Resources folder named "Prefabs".
		List<GameObject> loadedObjectList = new List<GameObject>(Resources.LoadAll<GameObject>("Prefabs"));
		List<GameObject> objectToRemoveList = new List<GameObject>(loadedObjectList);
		objectToRemoveList.Reverse();

		// Looping over a copy allows removal from loadedObjectList; prefabs whose names lack the
		// case-sensitive substring are dropped.
		foreach (GameObject obj in objectToRemoveList) {
			if (!obj.name.Contains(prefabType)) {
				loadedObjectList.Remove(obj);
			}
		}

		return loadedObjectList;
	}
}
