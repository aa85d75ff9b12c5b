/*
 * Parses a JSON text asset's "Level" array and appends one InfoLevel per entry to the shared
 * static listLevels. Each entry supplies an id, name, speed and ten "lineN" strings. Each call
 * appends, and entries from earlier calls remain.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class GetData {

	/// <summary>
	/// Shared across all callers; only getJsonDataLevel adds to it.
	/// </summary>
	public static List<InfoLevel> listLevels = new List<InfoLevel> ();

	public static void getJsonDataLevel (TextAsset ta) {
		var N = JSON.Parse (ta.text);

		var dataArray = N ["Level"].AsArray;

		for (int i = 0; i < dataArray.Count; i++) {
			int id = dataArray [i] ["id"].AsInt;
			string name = dataArray [i] ["name"];
			float speed = dataArray [i] ["speed"].AsFloat;
			string line1 = dataArray [i] ["line1"];
			string line2 = dataArray [i] ["line2"];
			string line3 = dataArray [i] ["line3"];
			string line4 = dataArray [i] ["line4"];
			string line5 = dataArray [i] ["line5"];
			string line6 = dataArray [i] ["line6"];
			string line7 = dataArray [i] ["line7"];
			string line8 = dataArray [i] ["line8"];
			string line9 = dataArray [i] ["line9"];
			string line10 = dataArray [i] ["line10"];

			InfoLevel il = new InfoLevel (id,name,speed,line1,line2,line3,line4,line5,line6,line7,line8,line9,line10);
			listLevels.Add (il);
		}

	}

}
