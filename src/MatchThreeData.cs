/*
 * Holds the tuning for one match-three level and converts it to and from an XML file. Load reads a
 * resource named match_three_ plus the level number. It takes the root's first eight child
 * elements by position and copies their attributes into the public fields. Save writes the same
 * fields back to the matching file under Assets/Game/Resources, in the same element order and with
 * the same attribute names. The two methods share only these fields, so a change to one side must
 * be mirrored in the other. Enums travel as their names and flags as "1" or "0".
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

using System.Xml;
using System.Globalization;

public class MatchThreeData
{
	/// <summary>
	/// Load sets this to its levelID argument and Save builds its output path from it, so level 3
	/// loads Data/MatchThreeData/match_three_3 and saves to
	/// Assets/Game/Resources/Data/MatchThreeData/match_three_3.xml.
	/// </summary>
	public int 								townID;
	
	/// <summary>
	/// Read from the Properties element's goal and distance_type attributes, parsed by enum name.
	/// </summary>
	public MatchThreeEndType		goal;
	public MatchThreeDistanceType	distanceType;
	
	/// <summary>
	/// Track element: a type name plus the float attributes distance, max_speed, acceleration and
	/// starting_speed.
	/// </summary>
	public MatchThreeTrackType		trackType;

	public float					distance;
	public float					maxSpeed;
	public float					acceleration;
	public float					startingSpeed;

	/// <summary>
	/// Heroes element: health, vehicle_type and the three lvlN_damage integers.
	/// </summary>
	public int						heroHealth;
	public MatchThreeWagonType		vehicleType;
	public int						level1Damage;
	public int						level2Damage;
	public int						level3Damage;
	
	/// <summary>
	/// Maniac element; its float values use the invariant culture in both directions.
	/// </summary>
	public int						maniacHealth;
	public MatchThreeManiacType		maniacType;
	public float					maniacSpeed;
	public int						maniacDamage;
	public float					maniacAttackPause;
	public float					maniacDamagedPause;
	public float					maniacAttackKnockBack;
	public float					maniacDamagedKnockBack;

	/// <summary>
	/// Dodge element: the three flags are true only when their attribute is exactly "1", and the
	/// rest are floats.
	/// </summary>
	public bool						maniacUseDodgeStates;
	public bool						maniacRecoverDodgeState;
	public bool						maniacGradualDodgeRecovery;
	public float					maniacStateRecoveryTime;
	public float					maniacNormalLightDodge;
	public float					maniacNormalHeavyDodge;
	public float					maniacHighLightDodge;
	public float					maniacHighHeavyDodge;
	public float					maniacLowLightDodge;
	public float					maniacLowHeavyDodge;

	/// <summary>
	/// Misc element; max_projectiles is the only integer among them.
	/// </summary>
	public float					screenDistance;
	public float					speedLossOnHit;
	public float					maniacMaxDistance;
	public float					maniacStartingDistance;
	public int						maxProjectilesActive;

	/// <summary>
	/// Loca element, whose attribute names differ from these field names, e.g. zombie_damage fills
	/// miniZombieDamage and knockback_blocked fills miniZombieKnockbackBlock.
	/// </summary>
	public int						miniZombieDamage;
	public float					miniZombieDamageTime;
	public float					miniZombieSpeedLost;
	public int						miniZombieMaxCount;
	public float					miniZombieSpawnTime;
	public float					miniZombieAttackTime;
	public float					miniZombieKnockbackBlock;

	/// <summary>
	/// One entry per child of the Grid element, in document order; Load reuses the list and Save
	/// needs it to be non-null.
	/// </summary>
	public List<MatchThreeObjType> 		gridItemList;
						
	// constructor
	public MatchThreeData()
	{
	}
	
	/// <summary>
	/// A missing attribute makes GetNamedItem return null, so the following .Value access throws.
	/// An unknown enum name or a malformed number throws from the parse call. Either way Load stops
	/// partway with some fields already overwritten.
	/// </summary>
	public void Load(int levelID)
	{
		townID = levelID;

		// The name matches the tail of the path Save writes, minus the Assets/Game/Resources/
		// prefix and the .xml extension.
		XmlNodeList	xmlData = XMLReaderUtils.GetMainNodesUtf8Xml ("Data/MatchThreeData/"+"match_three_"+levelID, "MatchThree" );
		
		// With an empty node list only townID has changed, and every other field keeps its
		// previous value.
		if( xmlData.Count == 0 )
		{
			Debug.Log("Loading of file "+levelID+" was cancelled, no nodes seen");
			return;
		}

		// get the attributes from the xml
		XmlNode 	propertyNode = xmlData [0].ChildNodes [0];
		// Sections are taken by position and their element names are never checked. The root must
		// list Properties, Track, Heroes, Maniac, Dodge, Misc, Loca and Grid in that order, as
		// Save writes them. Any extra or reordered child shifts every index.
		XmlNode 	trackNode = xmlData [0].ChildNodes [1];
		XmlNode 	heroNode = xmlData [0].ChildNodes [2];
		XmlNode 	maniacNode = xmlData [0].ChildNodes [3];
		XmlNode 	dodgeNode = xmlData [0].ChildNodes [4];
		XmlNode 	miscNode = xmlData [0].ChildNodes [5];
		XmlNode 	locaNode = xmlData [0].ChildNodes [6];
		XmlNode 	gridNode = xmlData [0].ChildNodes [7];
		
		// Enum.Parse matches the names Save writes with ""+goal, case-sensitively; a numeric
		// string is also accepted and cast to the enum.
		goal = (MatchThreeEndType)Enum.Parse (typeof(MatchThreeEndType), "" + propertyNode.Attributes.GetNamedItem ("goal").Value);
		distanceType = (MatchThreeDistanceType)Enum.Parse (typeof(MatchThreeDistanceType), "" + propertyNode.Attributes.GetNamedItem ("distance_type").Value);

		trackType = (MatchThreeTrackType)Enum.Parse (typeof(MatchThreeTrackType), "" + trackNode.Attributes.GetNamedItem ("type").Value);
		// float.Parse and Save both use the invariant culture, so "1.5" reads the same under any
		// locale.
		distance = float.Parse (trackNode.Attributes.GetNamedItem ("distance").Value, CultureInfo.InvariantCulture);
		maxSpeed = float.Parse (trackNode.Attributes.GetNamedItem ("max_speed").Value, CultureInfo.InvariantCulture);
		acceleration = float.Parse (trackNode.Attributes.GetNamedItem ("acceleration").Value, CultureInfo.InvariantCulture);
		startingSpeed = float.Parse (trackNode.Attributes.GetNamedItem ("starting_speed").Value, CultureInfo.InvariantCulture);

		// int.Parse throws on a fractional value such as "2.5", so these attributes must hold
		// whole numbers.
		heroHealth = int.Parse (heroNode.Attributes.GetNamedItem ("health").Value);
		vehicleType = (MatchThreeWagonType)Enum.Parse (typeof(MatchThreeWagonType), "" + heroNode.Attributes.GetNamedItem ("vehicle_type").Value);
		level1Damage = int.Parse (heroNode.Attributes.GetNamedItem ("lvl1_damage").Value);
		level2Damage = int.Parse (heroNode.Attributes.GetNamedItem ("lvl2_damage").Value);
		level3Damage = int.Parse (heroNode.Attributes.GetNamedItem ("lvl3_damage").Value);

		maniacHealth = int.Parse (maniacNode.Attributes.GetNamedItem ("health").Value);
		maniacType = (MatchThreeManiacType)Enum.Parse (typeof(MatchThreeManiacType), "" + maniacNode.Attributes.GetNamedItem ("type").Value);
		maniacSpeed = float.Parse (maniacNode.Attributes.GetNamedItem ("speed").Value, CultureInfo.InvariantCulture);
		maniacDamage = int.Parse (maniacNode.Attributes.GetNamedItem ("damage").Value);
		maniacAttackPause = float.Parse (maniacNode.Attributes.GetNamedItem ("attack_pause").Value, CultureInfo.InvariantCulture);
		maniacDamagedPause = float.Parse (maniacNode.Attributes.GetNamedItem ("damaged_pause").Value, CultureInfo.InvariantCulture);
		maniacAttackKnockBack = float.Parse (maniacNode.Attributes.GetNamedItem ("attack_knockback").Value, CultureInfo.InvariantCulture);
		maniacDamagedKnockBack = float.Parse (maniacNode.Attributes.GetNamedItem ("damaged_knockback").Value, CultureInfo.InvariantCulture);

		// Any value other than "1", including "true", reads as false, which matches the "1" or "0"
		// that Save writes.
		maniacUseDodgeStates = (dodgeNode.Attributes.GetNamedItem ("use_states").Value == "1") ? true : false;
		maniacRecoverDodgeState = (dodgeNode.Attributes.GetNamedItem ("recover_state").Value == "1") ? true : false;
		maniacGradualDodgeRecovery = (dodgeNode.Attributes.GetNamedItem ("gradual_recover").Value == "1") ? true : false;
		maniacStateRecoveryTime = float.Parse (dodgeNode.Attributes.GetNamedItem ("recover_time").Value, CultureInfo.InvariantCulture);
		maniacNormalLightDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("normal_light_dodge").Value, CultureInfo.InvariantCulture);
		maniacNormalHeavyDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("normal_heavy_dodge").Value, CultureInfo.InvariantCulture);
		maniacHighLightDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("high_light_dodge").Value, CultureInfo.InvariantCulture);
		maniacHighHeavyDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("high_heavy_dodge").Value, CultureInfo.InvariantCulture);
		maniacLowLightDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("low_light_dodge").Value, CultureInfo.InvariantCulture);
		maniacLowHeavyDodge = float.Parse (dodgeNode.Attributes.GetNamedItem ("low_heavy_dodge").Value, CultureInfo.InvariantCulture);

		screenDistance = float.Parse (miscNode.Attributes.GetNamedItem ("screen_distance").Value, CultureInfo.InvariantCulture);
		speedLossOnHit = float.Parse (miscNode.Attributes.GetNamedItem ("speed_loss_on_hit").Value, CultureInfo.InvariantCulture);
		maniacMaxDistance = float.Parse (miscNode.Attributes.GetNamedItem ("maniac_maxdistance").Value, CultureInfo.InvariantCulture);
		maniacStartingDistance = float.Parse (miscNode.Attributes.GetNamedItem ("maniac_startingdistance").Value, CultureInfo.InvariantCulture);
		maxProjectilesActive = int.Parse (miscNode.Attributes.GetNamedItem ("max_projectiles").Value);

		miniZombieDamage = int.Parse (locaNode.Attributes.GetNamedItem ("zombie_damage").Value);
		miniZombieDamageTime = float.Parse (locaNode.Attributes.GetNamedItem ("damage_time").Value, CultureInfo.InvariantCulture);
		miniZombieSpeedLost = float.Parse (locaNode.Attributes.GetNamedItem ("speed_lost").Value, CultureInfo.InvariantCulture);
		miniZombieMaxCount = int.Parse (locaNode.Attributes.GetNamedItem ("max_zombies").Value);
		miniZombieSpawnTime = float.Parse (locaNode.Attributes.GetNamedItem ("spawn_time").Value, CultureInfo.InvariantCulture);
		miniZombieAttackTime = float.Parse (locaNode.Attributes.GetNamedItem ("attack_time").Value, CultureInfo.InvariantCulture);
		miniZombieKnockbackBlock = float.Parse (locaNode.Attributes.GetNamedItem ("knockback_blocked").Value, CultureInfo.InvariantCulture);

		// Clearing rather than reallocating keeps a caller's reference to this list valid. In both
		// branches a repeated Load replaces the items instead of appending to them.
		if (gridItemList == null) {
			gridItemList = new List<MatchThreeObjType> ();
		}
		else {
			gridItemList.Clear();
		}
		// Each Grid child must carry a type attribute, and an empty Grid gives an empty list.
		for (int i = 0; i < gridNode.ChildNodes.Count; ++i) {
			MatchThreeObjType gridItem = (MatchThreeObjType)Enum.Parse (typeof(MatchThreeObjType), "" + gridNode.ChildNodes[i].Attributes.GetNamedItem ("type").Value);
			gridItemList.Add (gridItem);
		}
	}

	/// <summary>
	/// Writes every field to
	/// Assets/Game/Resources/Data/MatchThreeData/match_three_&lt;townID&gt;.xml, replacing any
	/// existing file; the path is relative to the process's current directory.
	/// </summary>
	public void Save()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;

		string xmlFile = "Assets/Game/Resources/Data/MatchThreeData/"+"match_three_"+townID+".xml";
		// XmlWriter.Create throws if the directory does not exist; the try starts only after it
		// succeeds, so in that case there is no writer to close.
		XmlWriter writer = XmlWriter.Create( xmlFile, settings );
		
		try
		{
			// Elements are opened and closed in strict pairs, and the section order here must
			// match the child indices Load uses.
			writer.WriteStartDocument();
			writer.WriteStartElement("MatchThree");
			
				writer.WriteStartElement("Properties");
					// Enums are written by name through string concatenation, which Load turns
					// back into values with Enum.Parse.
					WriterUtils.WriteAttribute( writer, "goal", ""+goal);
					WriterUtils.WriteAttribute( writer, "distance_type", ""+distanceType );
				writer.WriteEndElement();

				writer.WriteStartElement("Track");
					WriterUtils.WriteAttribute( writer, "type", ""+trackType);
					WriterUtils.WriteAttribute( writer, "distance", distance.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "max_speed", maxSpeed.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "acceleration", acceleration.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "starting_speed", startingSpeed.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				writer.WriteStartElement("Heroes");
					WriterUtils.WriteAttribute( writer, "health", ""+heroHealth);
					WriterUtils.WriteAttribute( writer, "vehicle_type", ""+vehicleType);
					WriterUtils.WriteAttribute( writer, "lvl1_damage", ""+level1Damage);
					WriterUtils.WriteAttribute( writer, "lvl2_damage", ""+level2Damage);
					WriterUtils.WriteAttribute( writer, "lvl3_damage", ""+level3Damage);
				writer.WriteEndElement();

				writer.WriteStartElement("Maniac");
					WriterUtils.WriteAttribute( writer, "health", ""+maniacHealth);
					WriterUtils.WriteAttribute( writer, "type", ""+maniacType);
					WriterUtils.WriteAttribute( writer, "speed", maniacSpeed.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "damage", ""+maniacDamage);
					WriterUtils.WriteAttribute( writer, "attack_pause", maniacAttackPause.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "damaged_pause", maniacDamagedPause.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "attack_knockback", maniacAttackKnockBack.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "damaged_knockback", maniacDamagedKnockBack.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				writer.WriteStartElement("Dodge");
					// Flags are written as "1" or "0" to match Load's comparison against "1".
					WriterUtils.WriteAttribute( writer, "use_states", ""+ ( (maniacUseDodgeStates) ? "1" : "0" ) );
					WriterUtils.WriteAttribute( writer, "recover_state", ""+ ( (maniacRecoverDodgeState) ? "1" : "0" ) );
					WriterUtils.WriteAttribute( writer, "gradual_recover", ""+ ( (maniacGradualDodgeRecovery) ? "1" : "0" ) );
					WriterUtils.WriteAttribute( writer, "recover_time", maniacStateRecoveryTime.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "normal_light_dodge", maniacNormalLightDodge.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "normal_heavy_dodge", maniacNormalHeavyDodge.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "high_light_dodge", maniacHighLightDodge.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "high_heavy_dodge", maniacHighHeavyDodge.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "low_light_dodge", maniacLowLightDodge.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "low_heavy_dodge", maniacLowHeavyDodge.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				writer.WriteStartElement("Misc");
					WriterUtils.WriteAttribute( writer, "screen_distance", screenDistance.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "speed_loss_on_hit", speedLossOnHit.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "maniac_maxdistance", maniacMaxDistance.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "maniac_startingdistance", maniacStartingDistance.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "max_projectiles", ""+maxProjectilesActive);
				writer.WriteEndElement();

				writer.WriteStartElement("Loca");
					WriterUtils.WriteAttribute( writer, "zombie_damage", ""+miniZombieDamage);
					WriterUtils.WriteAttribute( writer, "damage_time", miniZombieDamageTime.ToString(CultureInfo.InvariantCulture) );
					WriterUtils.WriteAttribute( writer, "speed_lost", miniZombieSpeedLost.ToString(CultureInfo.InvariantCulture) );
					WriterUtils.WriteAttribute( writer, "max_zombies", ""+miniZombieMaxCount );
					WriterUtils.WriteAttribute( writer, "spawn_time", miniZombieSpawnTime.ToString(CultureInfo.InvariantCulture) );
					WriterUtils.WriteAttribute( writer, "attack_time", miniZombieAttackTime.ToString(CultureInfo.InvariantCulture) );
					WriterUtils.WriteAttribute( writer, "knockback_blocked", miniZombieKnockbackBlock.ToString(CultureInfo.InvariantCulture) );
				writer.WriteEndElement();

				// The constructor leaves gridItemList null and only Load creates it, so it must be
				// set before Save or this loop throws; item order is kept so Load rebuilds the
				// same sequence.
				writer.WriteStartElement("Grid");
					foreach( MatchThreeObjType gridItem in gridItemList )
					{
						writer.WriteStartElement("Item");
							WriterUtils.WriteAttribute (writer, "type", gridItem.ToString());
						writer.WriteEndElement();
					}
				writer.WriteEndElement();

			writer.WriteEndElement();
		}
		finally
		{
			// Runs even when a write throws, so the file handle is released in every case.
			writer.Close();
		}

	}
}
