using UnityEngine;
using System.Xml;

/// <summary>
/// Numbers are written with ToString(), which follows the current culture, so the reader must parse
/// them with the same culture.
/// </summary>
public class WriterUtils
{
	public WriterUtils ()
	{
	}

	//Vector3
	public static void WriteVector(XmlWriter writer, Vector3 vector, string elementName)
	{
		writer.WriteStartElement (elementName);
		writer.WriteStartAttribute ("x");
		writer.WriteValue (vector.x.ToString());
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("y");
		writer.WriteValue (vector.y.ToString());
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("z");
		writer.WriteValue (vector.z.ToString());
		writer.WriteEndAttribute ();
		writer.WriteEndElement ();
	}
	
	//Vector2
	public static void WriteVector(XmlWriter writer, Vector2 vector, string elementName)
	{
		writer.WriteStartElement (elementName);
		writer.WriteStartAttribute ("x");
		writer.WriteValue (vector.x.ToString());
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("y");
		writer.WriteValue (vector.y.ToString());
		writer.WriteEndAttribute ();
		writer.WriteEndElement ();
	}
	
	
	public static void WriteAttribute (XmlWriter writer, string name, string value)
	{
		writer.WriteStartAttribute (name);
		writer.WriteValue(value);
		writer.WriteEndAttribute ();
	}
	
	//Color
	public static void WriteColor (XmlWriter writer, string elementName, Color color)
	{
		writer.WriteStartElement (elementName);
		WriteAttribute (writer, "r", color.r.ToString());			
		WriteAttribute (writer, "g", color.g.ToString());
		WriteAttribute (writer, "b", color.b.ToString());		
		WriteAttribute (writer, "a", color.a.ToString());		
		writer.WriteEndElement ();
	}
	
}
