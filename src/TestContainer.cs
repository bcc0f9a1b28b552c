using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Serializes as TestContainer with a Tests element holding one Test element per item; a null list
/// writes no Tests element.
/// </summary>
[XmlRoot("TestContainer")] // renames the root element
public class TestContainer {
	/*
	 * XmlArray puts a set of elements within a named list,
	 * XmlArrayItem uses the name of the elements within the array
	 */
	[XmlArray("Tests")]
	[XmlArrayItem("Test")]
	public List<Test> TList; // the name of the field overrides the name of the element
}
