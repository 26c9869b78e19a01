/*
 * Writes Unity vectors and colors into an XmlWriter as single elements whose components are
 * attributes. Each helper opens and closes its own element, except WriteAttribute, which adds to
 * whatever start tag is currently open.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

/// <summary>
/// Decimals are written with the invariant culture, the one the readers parse them with.
/// </summary>
public class WriterUtils
{
	public WriterUtils ()
	{
	}

	//Vector3
	public static void WriteVector(XmlWriter writer, Vector3 vector, string elementName)
	{
		// Example: a Vector3 of (1.5, 0, -2) with elementName pos gives a pos element with x 1.5,
		// y 0 and z -2.
		writer.WriteStartElement (elementName);
		writer.WriteStartAttribute ("x");
		writer.WriteValue (vector.x.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("y");
		writer.WriteValue (vector.y.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("z");
		writer.WriteValue (vector.z.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute ();
		writer.WriteEndElement ();
	}
	
	//Vector2
	public static void WriteVector(XmlWriter writer, Vector2 vector, string elementName)
	{
		writer.WriteStartElement (elementName);
		writer.WriteStartAttribute ("x");
		writer.WriteValue (vector.x.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute ();
		writer.WriteStartAttribute ("y");
		writer.WriteValue (vector.y.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute ();
		writer.WriteEndElement ();
	}
	
	
	/// <summary>
	/// Must be called while an element's start tag is still open and before any content, since
	/// XmlWriter allows attributes only there.
	/// </summary>
	public static void WriteAttribute (XmlWriter writer, string name, string value)
	{
		writer.WriteStartAttribute (name);
		writer.WriteValue(value);
		writer.WriteEndAttribute ();
	}
	
	//Color
	public static void WriteColor (XmlWriter writer, string elementName, Color color)
	{
		// Writes r, g, b and a in that order as invariant-culture floats, not as 0-255 bytes.
		writer.WriteStartElement (elementName);
		WriteAttribute (writer, "r", color.r.ToString(CultureInfo.InvariantCulture));			
		WriteAttribute (writer, "g", color.g.ToString(CultureInfo.InvariantCulture));
		WriteAttribute (writer, "b", color.b.ToString(CultureInfo.InvariantCulture));		
		WriteAttribute (writer, "a", color.a.ToString(CultureInfo.InvariantCulture));		
		writer.WriteEndElement ();
	}
	
}
