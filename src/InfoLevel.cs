/// <summary>
/// One song of levelBase.json: its notes are the ten line fields joined in order.
/// </summary>
public class InfoLevel {

	public int id;
	public string name;
	public float speed;
	public string line1,line2,line3,line4,line5,line6,line7,line8,line9,line10;

	public InfoLevel (int id, string name, float speed, string line1, string line2, string line3, string line4, string line5,
		string line6, string line7, string line8, string line9, string line10) {
		this.id = id;
		this.name = name;
		this.speed = speed;
		this.line1 = line1;
		this.line2 = line2;
		this.line3 = line3;
		this.line4 = line4;
		this.line5 = line5;
		this.line6 = line6;
		this.line7 = line7;
		this.line8 = line8;
		this.line9 = line9;
		this.line10 = line10;
	}
}
