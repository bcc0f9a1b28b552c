/*
 * Reads and writes objects as XML with XmlSerializer. The folder-and-file Deserialize first looks
 * for a TextAsset through Resources.Load, after removing "Resources" from the folder path, and
 * falls back to a .txt file under Application.dataPath. The Persistent variants use
 * Application.persistentDataPath instead. The dataPath fallback and the persistent read swallow
 * exceptions and return default(T), the string overload lets exceptions through, and the writers
 * report failure by returning false.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

//If it does not have the suffix -PersistentData, is went to your asset folder, if it has the suffix, it's went to persisted data folder
public class XMLSerializeHelper
{
	private static string PathToTextAssetPath( string p_folderPath )
	{
		// Resources.Load wants a path relative to a Resources folder, so "Resources/Levels"
		// becomes "Levels". The slash forms are removed first so that the separator goes with the
		// folder name.
		string file = p_folderPath.Replace( "Resources/" , string.Empty );
		file = file.Replace( "Resources\\" , string.Empty );
		file = file.Replace( "Resources", string.Empty );
		return file;
	}
	
	public static object Deserialize( string p_folderName, string p_fileName )
	{
		return Deserialize< object >( p_folderName, p_fileName );
	}

	public static T Deserialize< T >( string content )
	{
		T obj = default( T );

		// No exception is caught here, so malformed content throws to the caller.
		XmlSerializer s = new XmlSerializer( typeof( T ) );
		StringReader sReader = new StringReader( content );
		obj = ( T )s.Deserialize( sReader );
		sReader.Close();
		
		return obj;
	}

	public static T Deserialize< T >( string p_folderName, string p_fileName )
	{
		T obj = default( T );
		XmlSerializer s = new  XmlSerializer( typeof( T ) );
		
		string path = PathToTextAssetPath( p_folderName );
		// The Resources path has no extension, while the file fallback below appends ".txt".
		TextAsset textAsset = ( TextAsset )Resources.Load( path + "/" + p_fileName, typeof( TextAsset ) );
		if( textAsset != null ) {
			StringReader fs = new StringReader(textAsset.ToString());
			XmlTextReader xmlReader = new XmlTextReader(fs);
			// With no resolver, the reader does not fetch external DTDs or entities referenced by
			// the text.
			xmlReader.XmlResolver = null;
			
			obj = ( T )s.Deserialize( xmlReader);
			
			xmlReader.Close();
			fs.Close();
		} else {
			string fullPath;
			
			// Any failure here, such as a missing file or invalid XML, is swallowed and default(T)
			// is returned.
			try {
				fullPath = System.IO.Path.Combine( Application.dataPath, p_folderName );
				fullPath = System.IO.Path.Combine( fullPath, p_fileName );
				fullPath += ".txt";
				Stream st = new FileStream( fullPath, System.IO.FileMode.Open );
				obj = ( T )s.Deserialize( st );
				
				st.Close();
				
			} catch( Exception ) { }
		}
		
		return obj;
	}

	public static T DeserializePersistent< T >( string p_fileName )
	{
		T obj = default( T );
		XmlSerializer s = new XmlSerializer( typeof( T ) );
		// The file is read from the persistent data folder with ".txt" appended, and any failure
		// leaves default(T).
		try
		{
			string fullPath = Application.persistentDataPath;
			fullPath = System.IO.Path.Combine( fullPath, p_fileName );
			fullPath += ".txt";
			Stream st = new FileStream( fullPath, System.IO.FileMode.Open );
			
			obj = ( T )s.Deserialize( st );
			
			st.Close();
		}
		catch( Exception ) { }
		
		return obj;
	}
	
	public static bool Serialize( string p_folderName, string p_fileName, object p_object )
	{
		return Serialize< object >( p_folderName, p_fileName, p_object );
	}

	public static bool Serialize< T >( string p_folderName, string p_fileName, T p_object )
	{
		try
		{
			XmlSerializer s = new XmlSerializer( typeof( T ) );
			String fullPath = System.IO.Path.Combine( Application.dataPath, p_folderName );
			fullPath = System.IO.Path.Combine( fullPath, p_fileName );
			fullPath += ".txt";
			// StreamWriter creates or overwrites the file; a missing folder throws, and the catch
			// reports it as false.
			TextWriter tw = new StreamWriter(fullPath);
			s.Serialize( tw, p_object );
			tw.Close(); 
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}
	
	public static bool SerializePersistent<T>(string p_fileName, T p_object)
	{
		try
		{
			XmlSerializer s = new XmlSerializer(typeof(T));
			String fullPath = Application.persistentDataPath;
			fullPath = System.IO.Path.Combine(fullPath, p_fileName);
			fullPath += ".txt";
			TextWriter tw = new StreamWriter(fullPath);
			s.Serialize(tw, p_object);
			tw.Close(); 
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}
}
