/*
 * Small XML-serializable record of an integer id, written as attribute "id", and a float value.
 */
using System.Xml;
using System.Xml.Serialization;

public class Test {
	[XmlAttribute("id")] 
	public int id;
	public float val;

	public Test() { // default constructor
		id = 0; val = 0;
	}

	public Test(int _id, float _val) {
		id = _id; val = _val;
	}

	public int getID() {
		return id;
	}

	public int _id {
		get {return id;}
		set {id = value;}
	}
}
