/*
 * Holds an ordered set of help pages. HelpData keeps a title ID and a list of HelpNode entries,
 * each with a text ID, an image name, a collection and a stored index. AddHelpNode and
 * RemoveHelpNode keep _nodeCount equal to the list length.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HelpNode
{
	public int _index = 0;
	public string _textID = string.Empty;
	public string _image = string.Empty;
	public string _collection = string.Empty;

	public HelpNode()
	{
		_index = 0;	
		_textID = string.Empty;
		_collection = string.Empty;
	}
}

public class HelpData
{	
	public int _ID;
	public string _titleID = string.Empty;
	public int _nodeCount;
	
	public List<HelpNode> _helpNodes;
	
	/*-------------------------------------------------------------------------------------------*/	
	
	public HelpData()
	{
		_helpNodes = new List<HelpNode>();
		_ID = 0;	
		_titleID = string.Empty;	
		
		_nodeCount = 0;
	}
	
	public HelpNode GetHelpNode(int index)
	{
		// Returns null for any index out of range, for example -1 or a value equal to Count.
		if (index < _helpNodes.Count && index >= 0)
			return _helpNodes[index];
		return null;
	}
	
	public void AddHelpNode(string text, string imageName, string collection)
	{
		HelpNode node = new HelpNode();
		
		node._textID = text;
		node._image = imageName;
		node._collection = collection;
		
		// The index is the node's position when it is added: the third node added gets 2.
		node._index = _helpNodes.Count;

		_helpNodes.Add(node);
		
		_nodeCount = _helpNodes.Count;
	}
	
	/// <summary>
	/// Careful: this method changes indexes of all nodes after the deleted one
	/// </summary>
	public void RemoveHelpNode(int index)
	{
		// Later nodes keep their stored _index after a removal; remove position 1 and the node now
		// at position 1 still holds _index 2. An out-of-range index removes nothing.
		if (index >= 0 && index < _helpNodes.Count)
			_helpNodes.RemoveAt(index);

		_nodeCount = _helpNodes.Count;
	}	
	
}
