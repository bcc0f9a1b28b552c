using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Base of data saved as XML of its own runtime type in the per-user folder.
/// </summary>
public class PersistentData
{
	private string fileName;

	public PersistentData(string p_fileName)
	{
		fileName = p_fileName;
	}

	private string FullPath
	{
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}

	/// <summary>
	/// The runtime type is named by its full name: nested types such as AchievementManager.Data
	/// and Achievement.Data would otherwise share the XML name "Data".
	/// </summary>
	private XmlSerializer Serializer()
	{
		XmlAttributeOverrides overrides = new XmlAttributeOverrides();
		overrides.Add(GetType(), new XmlAttributes { XmlType = new XmlTypeAttribute(GetType().FullName.Replace('+', '.')) });
		return new XmlSerializer(GetType(), overrides);
	}

	/// <summary>
	/// Returns null when there is no file yet.
	/// </summary>
	public object ReadXML()
	{
		if (!File.Exists(FullPath))
			return null;

		using (Stream st = new FileStream(FullPath, FileMode.Open))
			return Serializer().Deserialize(st);
	}

	public void WriteXML()
	{
		using (TextWriter tw = new StreamWriter(FullPath))
			Serializer().Serialize(tw, this);
	}
}
