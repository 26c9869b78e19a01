/*
 * Describes a level's zombie schedule: details (a time limit, three score thresholds and a
 * description) and one entry per zombie with an ID, an arrival time, a starting patience and an
 * ordered list of activities. Load picks the normal or the phone folder and LoadXML parses the
 * file. Save and Save(bool) check that there is an ID and at least one zombie, then WriteXML sorts
 * the zombies by arrival time and writes them. LiteLoad records only the ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class ZombieQueue
{
    public int              _index;
    public int              _zombieID;
    public int              _timeIn;
    public int              _startPatience;
    public List<ActivityQueue> _activityQueue;

    /// <summary>
    /// The defaults include one PROCESSING activity at station 2, which LoadXML clears before
    /// reading a zombie's own activities.
    /// </summary>
    public ZombieQueue()
    {
        _index = 0;
        _zombieID = 1;
        _timeIn = 5;
        _startPatience = 3;
        _activityQueue = new List<ActivityQueue>();
        ActivityQueue activity;
        activity = new ActivityQueue();
        activity._stationId = 2;
        activity._activityType = ActivityType.PROCESSING;
        _activityQueue.Add(activity);
    }
}

public class LevelQueueData
{
    public int                      _levelQueueID = -1;
    public List<ZombieQueue>        _zombieQueue;	
    public int                      _levelTime;
    public int                      _goalScore;
    public int                      _expertScore;
    public int                      _perfectScore;
    public string                   _description;

    public LevelQueueData()
    {
        _levelQueueID = -1;
        _zombieQueue = new List<ZombieQueue>();
        _levelTime = 60;
        _goalScore = 100;
        _expertScore = 200;
        _perfectScore = 300;
        _description = "queue description";
    }

    public void Reset()
    {
        _zombieQueue.Clear();
        _levelTime = 60;
        _goalScore = 100;
        _expertScore = 200;
        _perfectScore = 300;	
    }

    public void Load(int id)
    {
        // Chooses the folder through AppManager's device check; the two-argument overload lets the
        // caller choose instead.
        Load(id, AppManager.GetInstance().IsWeakDevice());
    }

    public void Load(int id, bool useWeakDevice)
    {
        _levelQueueID = id;

        string fileName = "Data/LevelQueueData/queue_" + id;

        // check low performance device
        if (useWeakDevice)
        {
            // Low-performance devices read the same queue_<id> name from a separate folder.
            fileName = "Data/LevelQueueData_phone/queue_" + id;
        }

        Debug.Log("Load Queue: " + fileName);
        LoadXML(fileName);
    }

    public void LoadXML(string filename)
    {
        // Cleared before the file check, so a missing file leaves an empty queue while the time,
        // scores and description keep their old values.
        _zombieQueue.Clear();

        XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml(filename, "LevelQueue");
        if (nodes == null || nodes.Count == 0)
        {
            return;
        }

        // Reset leaves _description alone; it is overwritten from the file a few lines below.
        Reset();

        XmlNode detailsNode = nodes[0].ChildNodes[0];
        XmlNode zombiesNode = nodes[0].ChildNodes[1];
		
		_levelTime = int.Parse(detailsNode.Attributes.GetNamedItem("time").Value);
		_goalScore = int.Parse(detailsNode.Attributes.GetNamedItem("goalscore").Value);
		_expertScore = int.Parse(detailsNode.Attributes.GetNamedItem("expertscore").Value);
		_perfectScore = int.Parse(detailsNode.Attributes.GetNamedItem("perfectscore").Value);
		_description = detailsNode.Attributes.GetNamedItem("description").Value;

		for (int nodeIterator = 0; nodeIterator < zombiesNode.ChildNodes.Count; ++nodeIterator)
		{
            ZombieQueue l_zombieQueue = new ZombieQueue();
            // Drops the default activity that the ZombieQueue constructor adds.
            l_zombieQueue._activityQueue.Clear();

			XmlNode currentZombieNode = zombiesNode.ChildNodes[nodeIterator];

            // The index comes from the element's position in the file, not from its "index"
            // attribute, which Save writes but Load never reads.
            l_zombieQueue._index = nodeIterator;
            l_zombieQueue._zombieID = int.Parse(currentZombieNode.Attributes.GetNamedItem("id").Value);
            l_zombieQueue._timeIn = int.Parse(currentZombieNode.Attributes.GetNamedItem("timeIn").Value);
            l_zombieQueue._startPatience = int.Parse(currentZombieNode.Attributes.GetNamedItem("startPatience").Value);

            for (int queueIterator = 0; queueIterator < currentZombieNode.ChildNodes.Count; queueIterator++)
            {
				XmlNode currentActivityNode = currentZombieNode.ChildNodes[queueIterator];
				ActivityQueue activityQueue;
                activityQueue = new ActivityQueue();
                // The activity type is stored as an int and cast without a range check.
                activityQueue._activityType = (ActivityType)(int.Parse(currentActivityNode.Attributes.GetNamedItem("type").Value));
                activityQueue._stationId = int.Parse(currentActivityNode.Attributes.GetNamedItem("station").Value);
                activityQueue._activityVariable = int.Parse(currentActivityNode.Attributes.GetNamedItem("var").Value);
                l_zombieQueue._activityQueue.Add(activityQueue);
			}
			
            // Add zombie to queue
            _zombieQueue.Add(l_zombieQueue);
		}
    }

    // Use for inital boot of the game, save up on memory
    public void LiteLoad(int id)
    {
       // Only the ID is recorded; the queue and details keep whatever values they had.
       _levelQueueID = id;
    }

	public void Save()
	{
	    // Nothing is written for a negative ID or an empty queue; a warning is logged instead.
	    if (_levelQueueID >= 0 && _zombieQueue.Count > 0)
        {   
            // Always writes the normal folder; Save(bool) can target the phone folder instead.
            string filename = "Assets/Game/Resources/Data/LevelQueueData/queue_" + _levelQueueID + ".xml";
            WriteXML(filename);
        }
        else
        {
            Debug.LogWarning("Cannot save Level Queue");
        } 
	}

    public void Save(bool usePhone)
    {
        if (_levelQueueID >= 0 && _zombieQueue.Count > 0)
        {
            string filename = "Assets/Game/Resources/Data/LevelQueueData/queue_" + _levelQueueID + ".xml";

            // check low performance device
            if (usePhone)
            {
                filename = "Assets/Game/Resources/Data/LevelQueueData_phone/queue_" + _levelQueueID + ".xml";
            }

            WriteXML(filename);
        }
        else
        {
            Debug.LogWarning("Cannot save Level Queue");
        } 
    }

    private void WriteXML(string fileName)
    {
        // sort zombies
        SortZombies();

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;

        settings.Encoding = Encoding.UTF8;

        XmlWriter writer = XmlWriter.Create(fileName, settings);


        try
        {

            writer.WriteStartDocument();
            writer.WriteStartElement("LevelQueue");

            writer.WriteStartElement("Details");
            WriterUtils.WriteAttribute(writer, "id", _levelQueueID.ToString());
            WriterUtils.WriteAttribute(writer, "time", _levelTime.ToString());
            WriterUtils.WriteAttribute(writer, "goalscore", _goalScore.ToString());
            WriterUtils.WriteAttribute(writer, "expertscore", _expertScore.ToString());
            WriterUtils.WriteAttribute(writer, "perfectscore", _perfectScore.ToString());
            WriterUtils.WriteAttribute(writer, "description", _description);
            writer.WriteEndElement();

            writer.WriteStartElement("Zombies");

            for (int zombieIter = 0; zombieIter < _zombieQueue.Count; zombieIter++)
            {
                ZombieQueue l_zombieQueue = _zombieQueue[zombieIter];
                writer.WriteStartElement("zombie");
                WriterUtils.WriteAttribute(writer, "index", l_zombieQueue._index.ToString());
                WriterUtils.WriteAttribute(writer, "id", l_zombieQueue._zombieID.ToString());
                WriterUtils.WriteAttribute(writer, "timeIn", l_zombieQueue._timeIn.ToString());
                WriterUtils.WriteAttribute(writer, "startPatience", l_zombieQueue._startPatience.ToString());

                for (int queueIter = 0; queueIter < l_zombieQueue._activityQueue.Count; queueIter++)
                {
                    ActivityQueue activityQueue = l_zombieQueue._activityQueue[queueIter];
                    writer.WriteStartElement("activity");
                    WriterUtils.WriteAttribute(writer, "type", ((int)activityQueue._activityType).ToString());
                    WriterUtils.WriteAttribute(writer, "station", activityQueue._stationId.ToString());
                    WriterUtils.WriteAttribute(writer, "var", activityQueue._activityVariable.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            // The finally block below closes the writer even if a write throws.
            writer.WriteEndDocument();
        }
        finally
        {
            writer.Close();
        }

        Debug.Log("SAVED: " + fileName);  
    }
	
	/// <summary>
	/// Moves earlier arrivals forward by swapping whenever a pair is out of order by _timeIn. Ties
	/// can change order: [A:5, B:5, C:3] ends as [C, B, A].
	/// </summary>
	public void SortZombies()
	{
		for (int index = 0; index < _zombieQueue.Count; index++)
		{
			for (int nextIndex = index + 1; nextIndex < _zombieQueue.Count; nextIndex++)
			{
				if (_zombieQueue[index]._timeIn > _zombieQueue[nextIndex]._timeIn)
				{
					// sort 
					ZombieQueue temp = _zombieQueue[index];
					_zombieQueue[index] = _zombieQueue[nextIndex];
					_zombieQueue[nextIndex] = temp;
				}
			}
		}
	}

    /// <summary>
    /// Adds a whole zombie entry, not a single activity, at the end of the queue, without setting
    /// its _index or sorting; WriteXML sorts the queue when it saves.
    /// </summary>
    public void AddActivity(ZombieQueue zQueue)
    {
        _zombieQueue.Add(zQueue);
    }
}
